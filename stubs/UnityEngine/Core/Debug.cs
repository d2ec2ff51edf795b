// Stand-in for Unity's UnityEngine.Debug (not Unity's code): messages go to the console with a level
// prefix and to Application.logMessageReceived; drawing calls draw nothing (there is no renderer).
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

    public sealed class Debug
    {
        public static bool isDebugBuild
        {
            get { return true; }
        }

        private static void Write(LogType type, string message)
        {
            // The frames above Write and the public Debug method are the caller's.
            Write(type, message, new System.Diagnostics.StackTrace(2, true).ToString());
        }

        private static void Write(LogType type, string message, string stackTrace)
        {
            string prefix = type == LogType.Log ? "Log" : type.ToString();
            Console.Out.WriteLine("[" + prefix + "] " + message);
            Console.Out.Flush();
            Application.CallLogCallback(message, stackTrace, type);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Write(LogType.Log, Text(message));
        }

        public static void Log(object message, Object context)
        {
            Write(LogType.Log, Text(message));
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args));
        }

        public static void LogFormat(Object context, string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Text(message));
        }

        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, Text(message));
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write(LogType.Warning, string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Text(message));
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, Text(message));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            if (exception == null)
            {
                Write(LogType.Exception, "Null");
                return;
            }
            // Unity's form: the console gets the whole exception, the callback "Type: message" and its trace.
            string prefix = "[" + LogType.Exception + "] ";
            Console.Out.WriteLine(prefix + exception);
            Console.Out.Flush();
            Application.CallLogCallback(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty, LogType.Exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }
}
