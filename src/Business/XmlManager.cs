namespace ConfigurationManager.Business
{
    class XmlManager
    {
        public void MakeXml()
        {
            
        }
        public void ParseXml()
        {
            
        }
    }
}
