/*
 * Wraps a UserGroup configuration and exposes its permission value for binding.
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
    public class UserGroupModel : UnitModel
    {
        public UserGroupModel(BaseConfig baseConfig) : this(baseConfig, new ObservableCollection<EnhancedTreeViewItem>()) { }
        public UserGroupModel(BaseConfig baseConfig, ObservableCollection<EnhancedTreeViewItem> children) : base(baseConfig, children) { }

        /// <summary>
        /// The getter reads through the baseConfig field and the setter writes through the
        /// BaseConfig property; both cast to UserGroup, which throws InvalidCastException for any
        /// other config type.
        /// </summary>
        public USER_CAP Permission
        {
            get { return ((UserGroup)baseConfig).m_nPermission; }
            set { ((UserGroup)this.BaseConfig).m_nPermission = value; RaisePropertyChanged("Permission"); }
        }
    }
}
