using CommonLib;
using CommonLib.Channels;

namespace ConfigurationManager.Model
{
    public class MediaGatewayModel : UnitModel
    {
        private string ddnsStatus = string.Empty;

        public MediaGatewayModel(BaseUnit channel) : base(channel)
        {
        }

        public bool IsCheckedDDNS
        {
            get { return ((MediaGateway)baseUnit).NetInfo.m_bUseDdns; }
            set
            {
                ((MediaGateway)baseUnit).NetInfo.m_bUseDdns = value;
                RaisePropertyChanged("IsCheckedDDNS");
            }
        }

        public string DDNSID
        {
            get { return ((MediaGateway)baseUnit).NetInfo.m_strDdnsID; }
            set
            {
                ((MediaGateway)baseUnit).NetInfo.m_strDdnsID = value;
                RaisePropertyChanged("DDNSID");
            }
        }

        public string WANAddr
        {
            get { return ((MediaGateway)baseUnit).NetInfo.GetAddress(ADDRESS_TYPE.WAN); }
            set
            {
                ((MediaGateway)baseUnit).NetInfo.SetAddress(ADDRESS_TYPE.WAN, value);
                RaisePropertyChanged("WANAddr");
            }
        }

        public ushort WANPort
        {
            get { return ((MediaGateway)baseUnit).NetInfo.GetPort(ADDRESS_TYPE.WAN); }
            set
            {
                ((MediaGateway)baseUnit).NetInfo.SetPort(ADDRESS_TYPE.WAN, value);
                RaisePropertyChanged("WANPort");
            }
        }

        public string DDNSStatus
        {
            get { return ddnsStatus; }
            set
            {
                ddnsStatus = value;
                RaisePropertyChanged("DDNSStatus");
            }
        }

        public void RefreshProperty()
        {
            RaisePropertyChanged("IsCheckedDDNS");
            RaisePropertyChanged("DDNSStatus");
        }
    }
}
