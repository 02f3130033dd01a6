namespace Classes.Generated
{
    // A level name the UI scripts pass as the first argument of ValravioLogger.Log, like the names
    // in Classes/LogLevels.cs: 0 - errors.
    public static class Screen
    {
        public const int Error = 0;
    }
}
