// Stand-in for Unity's UnityEngine.Debug: writes to the console (as the player log does) and raises
// Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(LogType.Log, message, Environment.StackTrace);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message, Environment.StackTrace);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message, Environment.StackTrace);
        }

        /// <summary>
        /// The context is ignored; in Unity it only picks the object to highlight in the editor
        /// when the message is selected.
        /// </summary>
        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
        }

        private static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (Console.Out)
            {
                Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
                if (type == LogType.Exception)
                    Console.WriteLine(stackTrace);
            }
            Application.RaiseLog(text, stackTrace, type);
        }
    }
}
