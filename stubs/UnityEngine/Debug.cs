// Stand-in for the Unity engine: Debug writes to standard output and keeps what was logged for the host.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception e) => Write("Exception: ", e);

        static void Write(string prefix, object message)
        {
            string line = prefix + (message ?? "Null");
            EngineHost.Logs.Add(line);
            Console.WriteLine(line);
        }
    }
}
