/*
 * Logs a critical error at level 0 with the given text, then opens the crash dialog through the
 * Diagnostics singleton.
 */
namespace Classes
{
    public class CrashHandler
    {
        public static void Report(string additionalMessage = "")
        {
            ValravioLogger.LogError(0, string.Concat("Возникла критическая ошибка, ",
                $"которая привела к закрытию приложения.\r\nСообщение: {additionalMessage}"));
            Diagnostics.Instance.ShowCrashScreen();
        }
    }
}
