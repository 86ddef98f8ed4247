namespace ConfigurationManager.Model
{
    public class AutoScanInfoModel
    {
        public AutoScanInfoModel(string address, string port, string mac)
        {
            Address = address;
            Port = port;
            MacAddress = mac;
        }

        public string Address { get; private set; }
        public string Port { get; private set; }
        public string MacAddress { get; private set; }
    }
}
