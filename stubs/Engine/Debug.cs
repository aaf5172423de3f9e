// Stand-in for UnityEngine.Debug: log lines to stdout (Log: the plain message); drawing helpers do nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly object gate = new object();
        static void Write(string s) { lock (gate) Console.Out.WriteLine(s); }
        static string Text(object m) => m == null ? "Null" : m.ToString();
        public static void Log(object message) => Write(Text(message));
        public static void LogWarning(object message) => Write("Warning: " + Text(message));
        public static void LogError(object message) => Write("Error: " + Text(message));
        public static void LogException(Exception exception) => Write("Exception: " + exception);
    }
}
