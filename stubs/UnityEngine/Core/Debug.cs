// Stand-in for Unity's Debug: prints "[Log] / [Warning] / [Error] msg" and records every message in Debug.Messages.
using System;
using System.Collections.Generic;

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

    public static class Debug
    {
        // The stand-in's own: every message logged since the last PlayerLoop.Reset, for tests.
        public static List<(LogType type, string message)> Messages = new List<(LogType type, string message)>();

        internal static void Write(LogType type, string message)
        {
            Messages.Add((type, message));
            string prefix;
            switch (type)
            {
                case LogType.Log:
                    prefix = "[Log] ";
                    break;
                case LogType.Warning:
                    prefix = "[Warning] ";
                    break;
                default:
                    prefix = "[Error] ";
                    break;
            }
            // Messages go to standard output with a type prefix in this stub, unlike Unity, which
            // sends them to its Console window and log file.
            Console.Out.WriteLine(prefix + message);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message) => Write(LogType.Log, Text(message));
        /// <summary>
        /// The context object is ignored here, unlike Unity, which links the message to that object
        /// in the Console.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, Text(message));
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message));
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, Text(message));
        public static void LogError(object message) => Write(LogType.Error, Text(message));
        public static void LogError(object message, Object context) => Write(LogType.Error, Text(message));
        public static void LogException(Exception exception) => Write(LogType.Exception, Text(exception));
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, Text(exception));
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
    }
}
