/*
 * Exposes a User configuration for editing. The contact and login fields are read from and written
 * to the User. Its server list is wrapped entry by entry in ServerInfo objects, so each server's
 * fields can be edited and raise change notifications.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;

using CommonLib.UnitConfig;
using CommonLib.Control;
using CommonLib.Control.Process.ResultMessage;
using CommonLib.Protocol;
using CommonLib.Channels;

using Xceed.Wpf.Toolkit;

using ConfigurationManager.Infrastructure;
using ConfigurationManager.Utilities;

using CommonLib;
using Infrastructure.Diagnostics;
using System.Windows;

using CommonLib.MessageBoxEx;
using CommonLib.Message;

using System.Windows.Forms;

using XceedFilteredDataGrid.Infrastructure;

namespace ConfigurationManager.Model
{
    public class UserModel : UnitModel
    {
		public UserModel(BaseConfig baseConfig) : this(baseConfig, new ObservableCollection<EnhancedTreeViewItem>()) { }
        /// <summary>
        /// ConvertAll builds a new list, so the ObservableCollection is separate from
        /// m_lstServerInfo: adding or removing entries here does not change the User's list.
        /// </summary>
        public UserModel(BaseConfig baseConfig, ObservableCollection<EnhancedTreeViewItem> children) : base(baseConfig, children) { serverInfos = new ObservableCollection<ServerInfo>(((User)baseConfig).m_lstServerInfo.ConvertAll(e => new ServerInfo(e))); }
        
        public string Password
        {
            get { return ((User)baseConfig).m_strPassword; }
            set { ((User)baseConfig).m_strPassword = value; RaisePropertyChanged("Password"); }
        }        
        public string UserName
        {
            get { return ((User)baseConfig).m_strUserName; }
            set { ((User)baseConfig).m_strUserName = value; RaisePropertyChanged("UserName"); }
        }        
        public string PhoneNumber
        {
            get { return ((User)baseConfig).m_strPhone; }
            set { ((User)baseConfig).m_strPhone = value; RaisePropertyChanged("PhoneNumber"); }
        }
        public string Address
        {
            get { return ((User)baseConfig).m_strAddress; }
            set { ((User)baseConfig).m_strAddress = value; RaisePropertyChanged("Address"); }
        }        
        public string Email
        {
            get { return ((User)baseConfig).m_strEmail; }
            set { ((User)baseConfig).m_strEmail = value; RaisePropertyChanged("Email"); }
        }
        /// <summary>
        /// Replacing the collection raises ServerInfos; the setter does not pass the new entries to
        /// the User.
        /// </summary>
        ObservableCollection<ServerInfo> serverInfos;
        public ObservableCollection<ServerInfo> ServerInfos
        {
            get { return serverInfos; }
            set { serverInfos = value; RaisePropertyChanged("ServerInfos"); }
        }
    }
    /// <summary>
    /// Observable wrapper around one server entry; each setter writes to the held entry and raises
    /// its own name.
    /// </summary>
    public class ServerInfo : ObservableObject
    {
        private CommonLib.Channels.User.ServerInfo serverInfo;
        public ServerInfo(CommonLib.Channels.User.ServerInfo serverInfo) { this.serverInfo = serverInfo; }
        public CommonLib.Channels.User.ServerInfo ServerInformation { get { return serverInfo; } }
        public string IP { get { return serverInfo.m_strServerIp; } set { serverInfo.m_strServerIp = value; RaisePropertyChanged("IP"); } }
        /// <summary>
        /// The port is shown as text. int.Parse throws FormatException for non-numeric text,
        /// OverflowException beyond the int range and ArgumentNullException for null, and in each
        /// case the stored port stays unchanged.
        /// </summary>
        public string Port { get { return serverInfo.m_nServerPort.ToString(); } set { serverInfo.m_nServerPort = int.Parse(value); RaisePropertyChanged("Port"); } }
        public string ID { get { return serverInfo.m_strId; } set { serverInfo.m_strId = value; RaisePropertyChanged("ID"); } }
        public string Password { get { return serverInfo.m_strPassword; } set { serverInfo.m_strPassword = value; RaisePropertyChanged("Password"); } }
    }    
}
