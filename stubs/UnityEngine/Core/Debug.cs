// Stand-in for Unity's Debug and LogType: messages go to the console and raise
// Application.logMessageReceived / logMessageReceivedThreaded, as Unity's log does.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static partial class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message, null);

        public static void LogWarning(object message) => Write(LogType.Warning, message, null);

        public static void LogError(object message) => Write(LogType.Error, message, null);

        public static void LogException(Exception exception) => LogException(exception, null);

        /// <summary>
        /// The context object is ignored here; in Unity it only links the console entry to that
        /// object in the editor.
        /// </summary>
        public static void LogException(Exception exception, Object context)
            => Write(LogType.Exception, $"{exception.GetType().Name}: {exception.Message}", UnityStackTrace(exception));

        // Unity's stack text: one "Namespace.Type.Method (Args) (at path:line)" line per frame.
        private static string UnityStackTrace(Exception exception)
        {
            var builder = new System.Text.StringBuilder();
            foreach (System.Diagnostics.StackFrame frame in new System.Diagnostics.StackTrace(exception, true).GetFrames())
            {
                System.Reflection.MethodBase method = frame.GetMethod();
                if (method == null)
                {
                    continue;
                }
                string args = string.Join(",", Array.ConvertAll(method.GetParameters(), p => p.ParameterType.Name));
                builder.Append($"{method.DeclaringType?.FullName}.{method.Name} ({args})");
                string file = frame.GetFileName();
                if (file != null)
                {
                    builder.Append($" (at {file}:{frame.GetFileLineNumber()})");
                }
                builder.Append('\n');
            }
            return builder.ToString();
        }

        // Drawing is not simulated: there is no scene view.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        private static void Write(LogType type, object message, string stackTrace)
        {
            string text = message?.ToString() ?? "Null";
            stackTrace ??= type == LogType.Error || type == LogType.Assert
                ? new System.Diagnostics.StackTrace(2, true).ToString()
                : "";
            if (type == LogType.Log)
            {
                Console.Out.WriteLine(text);
            }
            else
            {
                Console.Error.WriteLine($"{type}: {text}");
            }
            Application.RaiseLogMessage(text, stackTrace, type);
        }
    }
}
