namespace Classes
{
    // Names the scripts pass as the first argument of ValravioLogger.Log/LogWarning/LogError. They
    // all mean the logger's level: 0 - errors, 1 - warnings, 2 - information (see
    // ValravioLogger.WriteLog: a message is written when its level is not above the set level).

    public static class LogLevel
    {
        public const int ERROR = 0;
        public const int Error = 0;
        public const int Info = 2;
    }

    public static class LogTypes
    {
        public const int Error = 0;
        public const int Info = 2;
    }

    public static class MessageType
    {
        public const int Error = 0;
    }

    public static class LogMessageType
    {
        public const int Error = 0;
    }

    public static class ValravioLogType
    {
        public const int Error = 0;
    }

    public static class LogColor
    {
        // Default is passed to LogWarning only.
        public const int Default = 1;
        public const int Game = 2;
    }

    public static class LogCategories
    {
        // Passed to LogWarning only.
        public const int animation = 1;
        public const int figureMover = 1;
    }
}
