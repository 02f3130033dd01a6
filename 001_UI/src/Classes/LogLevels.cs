namespace Classes
{
    // The level the scripts pass as the first argument of ValravioLogger.Log/LogWarning/LogError:
    // 0 - errors, 1 - warnings, 2 - information (see ValravioLogger.WriteLog: a message is written
    // when its level is not above the set level).
    public static class LogLevel
    {
        public const int Error = 0;
        public const int Warning = 1;
        public const int Info = 2;
    }
}
