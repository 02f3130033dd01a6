/*
 * Writes timestamped, level-filtered log lines to one text file under the application data folder.
 * A single instance is created lazily on first use. Its constructor fixes the file path, takes the
 * level from the -LOG_LEVEL startup parameter or falls back to 2, recreates the file when it is
 * missing or too large, and appends a startup header. Every static Log entry point funnels into
 * WriteLog, which formats the line and appends a managed or parsed Unity stack trace when needed.
 * It then hands the line to _WriteToLogFile, which opens the file in append mode for each single
 * line.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Debug = UnityEngine.Debug;

namespace Classes
{
    public class ValravioLogger
    {
        /// <summary>
        /// Creation is lazy and unlocked; the first access from any entry point runs the
        /// constructor, and with it the file check and the header write.
        /// </summary>
        public static ValravioLogger Instance => _instance ?? (_instance = new ValravioLogger());

        public string LogFilePath { get; }
        private static ValravioLogger _instance;
        
        private int _logLevel;
        
        private const string LOG_LEVEL_STARTUP_PARAM = "-LOG_LEVEL";

        private ValravioLogger()
        {
            LogFilePath = $"{UnityEngine.Application.dataPath}{(Consts.LOGGER_FILE_RELATIVE_PATH ?? "/log.txt")}";
            // A lower number is stricter: WriteLog keeps a message only when its level is at most
            // this value, so level-0 messages pass at any non-negative setting.
            _logLevel = GetStartupLogLevel() ?? GetDefinedLogLevel();
            CheckFile();

            DateTime dateTimeNow = DateTime.Now;
            _WriteToLogFile("\r\n" + 
                            $"Приложение запущено {dateTimeNow.Year:D4}.{dateTimeNow.Month:D2}.{dateTimeNow.Day:D2} " +
                            $"{dateTimeNow.Hour:D2}:{dateTimeNow.Minute:D2}:{dateTimeNow.Second:D2}" +
                            "\r\nВерсия: " + UnityEngine.Application.version + "\r\n" +
                            $"Уровень ведения логов: L{_logLevel}" + "\r\n");
        }

        //Для внутренних логов
        public static void Log(int level, string message) =>
            Instance.WriteLog(ValravioLogger.LogMessageType.Trivial, level, message);
        
        //Для того, чтобы перехватить логгеры Unity
        public static void LogUnity(int level, string message) =>
            Instance.WriteLog(ValravioLogger.LogMessageType.Trivial, level, message, isUnityLoggerMessage: true);
        
        public static void LogWarning(int level, string message) =>
            Instance.WriteLog(ValravioLogger.LogMessageType.Warning, level, message);
        
        public static void LogWarningUnity(int level, string message) =>
            Instance.WriteLog(ValravioLogger.LogMessageType.Warning, level, message, isUnityLoggerMessage: true);

        public static void LogError(int level, string message) =>
            Instance.WriteLog(ValravioLogger.LogMessageType.Error, level, message);

        public static void LogErrorUnity(int level, string message) =>
            Instance.WriteLog(ValravioLogger.LogMessageType.Error, level, message, isUnityLoggerMessage: true);

        /// <summary>
        /// Unity exceptions are always logged at level 0, so they pass any non-negative level
        /// filter, and they carry Unity's own stack trace text rather than a managed one.
        /// </summary>
        public static void LogExceptionUnity(string message, string stackTrace) =>
            Instance.WriteLog(ValravioLogger.LogMessageType.UnityException, 0, message, isUnityLoggerMessage: true, unityStackTrace: stackTrace);

        
        private void WriteLog(LogMessageType type, 
            int level, 
            string message, 
            bool isUnityLoggerMessage = false,
            string unityStackTrace = "")
        {
            if (level > _logLevel)
                return;
            
            StringBuilder logMessageBuilder = new();
            DateTime timeNow = DateTime.Now;

            logMessageBuilder.Append("[" + timeNow.ToString("HH:mm:ss") + "] ");
            // For a Unity warning at level 1 the prefix built so far reads like [12:00:00] L1
            // UNITY_WARN, followed by the quoted message.
            logMessageBuilder.Append($"L{level} ");
            if (isUnityLoggerMessage)
            {
                logMessageBuilder.Append("UNITY_");
            }
            
            logMessageBuilder.Append(type switch
            {
                LogMessageType.Trivial => "LOG",
                LogMessageType.Warning => "WARN",
                LogMessageType.Error => "ERR",
                LogMessageType.UnityException => "EX",
                _ => string.Empty
            } + " ");
            
            logMessageBuilder.Append("\"" + message + "\"");

            // Error messages get the managed call stack taken at this point, and so does any
            // message when -FORCE_STACK is among the startup parameters. That stack includes the
            // logger's own frames unless their class is on the exclusion list.
            if (type is LogMessageType.Error || Diagnostics.Instance.StartupParams.ContainsKey("-FORCE_STACK"))
            {
                logMessageBuilder.Append("\r\n" + _GetStackTraceData());
            }

            if (type is LogMessageType.UnityException)
            {
                logMessageBuilder.Append("\r\n" + _ParseUnityStackTrace(unityStackTrace));
            }

            string logFinalMessage = logMessageBuilder.ToString();
            
            _WriteToLogFile(logFinalMessage);
        }

        /// <summary>
        /// The stream is opened with FileMode.Append on every call and closed on return, so no
        /// handle stays open between writes. An exception while opening it is not caught here and
        /// reaches the caller, while a failure inside the writer goes to the Unity console instead.
        /// </summary>
        private void _WriteToLogFile(string message)
        {
            using FileStream fs = new(LogFilePath, FileMode.Append, FileAccess.Write);
            
            StreamWriter writer = null;
            
            try
            {
                writer = new StreamWriter(fs);
                writer.WriteLine(message);
            }
            catch(Exception exception)
            {
                Debug.Log($"Критическая ошибка при попытке записи лога. Текст: {exception.Message}. " +
                                     $"Стек: {exception.StackTrace}");
            }
            finally
            {
                writer?.Dispose();
            }
        }

        private string _GetStackTraceData()
        {
            StringBuilder stackTraceData = new();
            
            stackTraceData.Append("Стек вызовов:\r\n");

            // With zero skipped frames the trace starts at this method. Excluded classes are
            // dropped in the loop, but the frames that are kept retain their original index, so
            // the printed numbers can skip values.
            StackTrace stackTrace = new(skipFrames: 0, fNeedFileInfo: true);

            for (int idFrame = 0; idFrame < stackTrace.FrameCount; idFrame++)
            {
                StackFrame frame = stackTrace.GetFrame(idFrame);
                MethodBase method = frame.GetMethod();

                if (IsExcludingClass(method.DeclaringType))
                {
                    continue;
                }

                stackTraceData.Append($"Фрейм[{idFrame}]\r\n");
                stackTraceData.Append("\tМетод: " + method.Name + "\r\n");
                stackTraceData.Append($"\tРасположение: {method.DeclaringType}:{frame.GetFileLineNumber()}\r\n");
            }
            
            return stackTraceData.ToString();
        }

        private string _ParseUnityStackTrace(string unityStackTrace)
        {
            StringBuilder stackTraceData = new();
            
            stackTraceData.Append("Стек вызовов:\r\n");
            
            string[] splitStackTrace = unityStackTrace.Split('\n', StringSplitOptions.RemoveEmptyEntries);
            
            for (int idFrame = 0; idFrame < splitStackTrace.Length; idFrame++)
            {
                // For a line such as A.B:C () (at D.cs:42), the space split gives four tokens; the
                // last dot part B:C becomes the method, A the path and 42 the line number.
                string[] frame = splitStackTrace[idFrame].Split(' ');

                try
                {
                    string[] splitMethod = frame[0].Split('.');
                    string method = splitMethod[^1];
                    string framePath = frame[0].Remove(frame[0].Length - method.Length - 1);
                    string frameLine = frame[3].Split(':')[1].TrimEnd(')');

                    stackTraceData.Append($"Фрейм[{idFrame}]\r\n");
                    stackTraceData.Append("\tМетод: " + method + "\r\n");
                    stackTraceData.Append("\tРасположение: " + framePath + ":" + frameLine + "\r\n");
                }
                catch (Exception)
                {
                    // A line with fewer than four tokens, with no colon in its fourth token or
                    // with no dot in its first throws an index or range exception, and is then
                    // written raw after a BARE_BODY marker.
                    stackTraceData.Append($"Фрейм[{idFrame}]\r\n");
                    stackTraceData.Append("[BARE_BODY] " + splitStackTrace[idFrame] + "\r\n");
                }
            }
            
            return stackTraceData.ToString();
        }
        
        private bool IsExcludingClass(Type declaringType)
        {
            return Consts.LOGGER_STACK_EXCLUDED_UNITY_CLASSES_NAMES.Contains(declaringType.ToString());
        }

        private void CreateLogFile()
        {
            string directoryPath = Path.GetDirectoryName(LogFilePath) ?? UnityEngine.Application.dataPath;
            
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }
            
            // File.Create truncates an existing file, which is how CheckFile discards an oversized
            // log.
            File.Create(LogFilePath).Dispose();
        }
        
        private void CheckFile()
        {
            if (File.Exists(LogFilePath))
            {
                FileInfo logFileInfo = new FileInfo(LogFilePath);
                long currentFileSize = logFileInfo.Length;
                // The megabyte limit is turned into bytes by a 20-bit shift, so a limit of 5 gives
                // 5,242,880 bytes; a file exactly at the limit is kept.
                long clampFileSize = Consts.LOGGER_FILE_MAX_SIZE_MB << 20;
                
                if (currentFileSize > clampFileSize)
                {
                    CreateLogFile();
                }
                
                return;
            }
            
            CreateLogFile();
        }

        /// <summary>
        /// Возвращает уровень ведения логов по умолчанию.
        /// Используется, если нет явного задания уровня при запуске через параметры запуска
        /// </summary>
        private int GetDefinedLogLevel()
        {
            return 2;
        }

        /// <summary>
        /// Возвращает уровень ведения логов, заданный в параметрах запуска приложения.
        /// Если ключ не найден, возвращает <b>null</b>
        /// </summary>
        private int? GetStartupLogLevel()
        {
            if (!Diagnostics.Instance.StartupParams.TryGetValue(LOG_LEVEL_STARTUP_PARAM, out object paramValue))
                return null;

            // The parameter value must be a boxed int; any other stored type makes this unboxing
            // cast throw InvalidCastException during construction.
            return (int)paramValue;
        }
        
        /// <summary>
        /// По сути, ничего не вычисляет, просто удобная обвязка для того, чтобы сразу заставить склиниче выкинуть
        /// свой лог в файл
        /// </summary>
        public class LoggedException : Exception
        {
            /// <summary>
            /// Constructing the exception writes its message as a level-0 error at once, even if it
            /// is never thrown; the base exception message itself stays the default one.
            /// </summary>
            public LoggedException(string message) : base()
            {
                ValravioLogger.LogError(0, message);
            }
        }
        
        private enum LogMessageType
        {
            Trivial,
            Warning,
            Error,
            UnityException
        }
    }
}
