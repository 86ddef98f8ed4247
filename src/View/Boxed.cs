namespace ConfigurationManager.View
{
    public static class Boxed
    {
        public static readonly object False = false;
        public static readonly object Zero = 0;
    }
}
