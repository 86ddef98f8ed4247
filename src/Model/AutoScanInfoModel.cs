namespace ConfigurationManager.Model
{
    public class AutoScanInfoModel
    {
        public AutoScanInfoModel(string address, string port, string mac)
        {
            Address = address;
            Port = port;
            OID = mac;
        }

        public string Address { get; private set; }
        public string Port { get; private set; }
        public string OID { get; private set; }
    }
}
