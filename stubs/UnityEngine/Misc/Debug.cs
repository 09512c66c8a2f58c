// Stand-in for UnityEngine.Debug (Unity's console log). Messages go to Application.RaiseLog, which
// writes them to standard error and raises Application.logMessageReceived.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    /// <summary>Unity's logging entry points.</summary>
    public static class Debug
    {
        public static void Log(object message) => Send(message, LogType.Log);

        public static void LogWarning(object message) => Send(message, LogType.Warning);

        public static void LogError(object message) => Send(message, LogType.Error);

        /// <summary>Logs the exception as Unity does: "Type: message" with the exception's own stack trace.</summary>
        public static void LogException(Exception exception)
        {
            string text = exception == null ? "Null" : exception.GetType().Name + ": " + exception.Message;
            string trace = exception?.StackTrace ?? string.Empty;
            Application.RaiseLog(text, trace, LogType.Exception);
        }

        private static void Send(object message, LogType type)
        {
            // Unity prints a null message as "Null".
            string text = message == null ? "Null" : message.ToString();
            // Skip Send and the public Log* frame, so the trace starts at the caller.
            string trace = new StackTrace(2, false).ToString();
            Application.RaiseLog(text, trace, type);
        }
    }
}
