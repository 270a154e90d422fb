// Stand-in for the Unity engine: Debug logging (to standard error) and LogType.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static void Write(LogType type, string condition, string stackTrace)
        {
            Console.Error.WriteLine((type == LogType.Log ? condition : type + ": " + condition) + (stackTrace == "" ? "" : "\n" + stackTrace));
            Application.RaiseLog(condition, stackTrace, type);
        }

        public static void Log(object message) { Write(LogType.Log, message?.ToString() ?? "Null", ""); }
        public static void LogWarning(object message) { Write(LogType.Warning, message?.ToString() ?? "Null", ""); }
        public static void LogError(object message) { Write(LogType.Error, message?.ToString() ?? "Null", ""); }
        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }
        /// <summary>
        /// Unity draws this ray in the Scene view; this stub has an empty body, so nothing is
        /// drawn.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
