// Stand-in for UnityEngine.Debug: keeps the run's log (StandIn.Engine.Log) and prints it when verbose.
using System;
using StandIn;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string level, object message)
        {
            string line = level + (message ?? "Null");
            lock (Engine.Log)
                Engine.Log.Add(line);
            if (StandIn.HostSettings.Verbose)
                Console.WriteLine(line);
        }

        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogException(Exception exception) => Engine.LogException(exception);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        /// <summary>
        /// Empty, so nothing is drawn, whereas Unity draws the line in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }
        public static void Assert(bool condition, string message = null)
        {
            if (!condition)
                Write("Assertion failed: ", message);
        }
    }
}
