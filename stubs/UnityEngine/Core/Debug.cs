// Stand-in for Unity's UnityEngine.Debug (not Unity's code): messages go to the console with a level
// prefix and to Application.logMessageReceived.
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

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Text(message));
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Text(message));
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
    }
}
