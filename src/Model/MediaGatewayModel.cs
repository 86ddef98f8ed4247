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
