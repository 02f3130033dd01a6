namespace UI
{
    // Level names the UI scripts pass as the first argument of ValravioLogger.Log, like the names
    // in Classes/LogLevels.cs: 0 - errors, 1 - warnings. (Not in Classes: there LogType is
    // UnityEngine.LogType, which Diagnostics reads.)
    public static class LogType
    {
        public const int Exeption = 0;
        public const int Error = 0;
        public const int Warning = 1;
        public const int SkyWhiteChess = 0;
    }
}
