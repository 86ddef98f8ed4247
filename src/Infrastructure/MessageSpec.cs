namespace ConfigurationManager.Infrastructure
{
    // The messenger keys of the unit-list messages, as MessengerService publishes them.
    public static class MessageSpec
    {
        public const string GetUnitList = "GetUnitList";
        public const string AddUnitList = "AddUnitList";
        public const string DeleteUnitList = "DeleteUnitList";
        public const string UpdateUnitList = "UpdateUnitList";
    }
}
