// Stand-in for Unity's Time and Debug (Unity is not here): Host moves time on by a fixed step a
// frame; logs go to the console and to Application.logMessageReceived.
using System;

namespace UnityEngine {
    public static class Time {
        static double now;

        public static float time {
            get { return (float)now; }
        }

        public static float deltaTime { get; private set; }

        internal static void Advance(float step) {
            deltaTime = step;
            now += step;
        }
    }

    /// <summary>
    /// Unity also has Assert and Exception, so exceptions that Host logs arrive here as Error.
    /// </summary>
    public enum LogType {
        Error,
        Warning = 2,
        Log
    }

    public static class Debug {
        public static void Log(object message) {
            Write(message, LogType.Log);
        }

        public static void LogWarning(object message) {
            Write(message, LogType.Warning);
        }

        public static void LogError(object message) {
            Write(message, LogType.Error);
        }

        static void Write(object message, LogType type) {
            string text = message == null ? "Null" : message.ToString();
            (type == LogType.Error ? Console.Error : Console.Out).WriteLine(text);
            Application.RaiseLog(text, type);
        }
    }

    public static partial class Application {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string text, LogType type) {
            LogCallback handler = logMessageReceived;
            // Unity passes the call stack as the second argument, but here it is always empty.
            if (handler != null) handler(text, string.Empty, type);
        }
    }
}
