// Stand-in for Unity's Debug, Application, ILogger and Logger: logs go to the console, there is no player to quit.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();

        public static void Log(object message) { Console.WriteLine(Text(message)); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
        public static void LogError(object message) { Console.WriteLine("Error: " + Text(message)); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    public static class Application
    {
        public static string version = "1.0";

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        // The host stops: Engine.Run ends and Engine.quitRequested tells the host.
        public static void Quit() { Engine.quitRequested = true; }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        void Log(object message);
        void LogError(string tag, object message);
    }

    // A plain class, not a component (so GetComponentInChildren<Logger>() throws, as in Unity); it writes through Debug.
    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public void Log(object message) { if (logEnabled) Debug.Log(message); }
        public void LogError(string tag, object message) { if (logEnabled) Debug.LogError(tag + ": " + message); }
    }
}
