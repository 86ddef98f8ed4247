/*
 * Exposes a TransactionServer unit's network settings for a grid row. Address, port, MAC, WAN
 * address and the DDNS settings are read from and written to the unit's NetInfo, while StrStatus
 * and RowEnabled live only in this model. Each setter raises its own property name, and a write to
 * the DDNS flag also raises DDNSStatus so bindings on it are evaluated again.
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
    public class TransactionServerModel : UnitModel
    {
        public TransactionServerModel(BaseUnit channel)
            : base(channel) {RowEnabled = true;}
        public TransactionServerModel(BaseUnit channel, ObservableCollection<EnhancedTreeViewItem> children)
            : base(channel, children){RowEnabled = true;}
        public string IP
        {
            get { return ((TransactionServer)baseUnit).NetInfo.GetAddress(ADDRESS_TYPE.IPV4); }
            set { ((TransactionServer)baseUnit).NetInfo.SetAddress(ADDRESS_TYPE.IPV4, value); RaisePropertyChanged("IP"); }
        }
        /// <summary>
        /// The setter casts to ushort, so in the default unchecked context values above 65535 keep
        /// only their low 16 bits: 70000 is stored as 4464.
        /// </summary>
        public int PORT
        {
            get { return ((TransactionServer)baseUnit).NetInfo.GetPort(ADDRESS_TYPE.PORT); }
            set { ((TransactionServer)baseUnit).NetInfo.SetPort(ADDRESS_TYPE.PORT, (ushort)value); RaisePropertyChanged("PORT"); }
        }
        public string MAC
        {
            get { return ((TransactionServer)baseUnit).NetInfo.m_strMacAddress; }
            set { ((TransactionServer)baseUnit).NetInfo.m_strMacAddress = value; RaisePropertyChanged("MAC"); }
        }        

        string strStatus;
        public string StrStatus
        {
            get { return strStatus; }
            set { strStatus = value; RaisePropertyChanged("StrStatus");  }
        }

        /// <summary>
        /// Held only here, not on the unit; both constructors set it to true.
        /// </summary>
        bool rowEnabled;
        public bool RowEnabled
        {
            get {  return rowEnabled; }
            set { rowEnabled = value; RaisePropertyChanged("RowEnabled"); }
        }
        /// <summary>
        /// Radio pair over m_bUseDdns. A setter writes only when given true, so the false sent to
        /// the cleared button is ignored, and after writing it raises DDNSStatus; its own name is
        /// raised in every case.
        /// </summary>
        public bool IsCheckedDDNS
        {
            get { return ((TransactionServer)baseUnit).NetInfo.m_bUseDdns; }
            set { if (value == true)
            {
                ((TransactionServer)baseUnit).NetInfo.m_bUseDdns = value; 
                RaisePropertyChanged("DDNSStatus"); 
            } 
             RaisePropertyChanged("IsCheckedDDNS");
            }
        }
        public bool IsUnCheckedDDNS
        {
            get { return !((TransactionServer)baseUnit).NetInfo.m_bUseDdns; }
            set { 
             if (value == true)
            {
                ((TransactionServer)baseUnit).NetInfo.m_bUseDdns = !value;
                RaisePropertyChanged("DDNSStatus");
            } 
             RaisePropertyChanged("IsUnCheckedDDNS");
            }
        }

        /// <summary>
        /// A null DDNS ID reads as an empty string, so bound text never receives null; the setter
        /// stores whatever it is given.
        /// </summary>
        public string SMDdns
        {
            get { 
                if(((TransactionServer)baseUnit).NetInfo.m_strDdnsID==null)
                    return "";
                else return ((TransactionServer)baseUnit).NetInfo.m_strDdnsID; 
            }
            set { ((TransactionServer)baseUnit).NetInfo.m_strDdnsID = value; RaisePropertyChanged("SMDdns"); }
        }

        public string WANAddr
        {
            get { return ((TransactionServer)baseUnit).NetInfo.GetAddress(ADDRESS_TYPE.WANADDR); }
            set { ((TransactionServer)baseUnit).NetInfo.SetAddress(ADDRESS_TYPE.WANADDR, value); RaisePropertyChanged("WANAddr"); }
        }

        /// <summary>
        /// The getter always returns an empty string and the setter stores nothing; raising its
        /// change only makes bindings on DDNSStatus evaluate again.
        /// </summary>
        public string DDNSStatus
        {
            get { return ""; }
            set { RaisePropertyChanged("DDNSStatus"); }
        }

        /// <summary>
        /// Raises the DDNSStatus change without touching any setting.
        /// </summary>
        public void RefreshProperty()
        {
            RaisePropertyChanged("DDNSStatus");
        }
        
    }
}
