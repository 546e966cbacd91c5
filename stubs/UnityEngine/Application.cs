// Stand-in for the Unity engine's Application, Debug and LayerMask.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>
        /// Set by the host before the game starts.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool quitRequested { get; private set; }

        /// <summary>
        /// Prefs are written on quit, as in Unity; the host ends its loop when it sees quitRequested.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            quitRequested = true;
        }

        internal static void Reset()
        {
            targetFrameRate = -1;
            platform = RuntimePlatform.Android;
            quitRequested = false;
        }
    }

    /// <summary>
    /// Logs to standard error. A development build: isDebugBuild is true.
    /// </summary>
    public static class Debug
    {
        public static bool isDebugBuild
        {
            get { return true; }
        }

        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }

        /// <summary>
        /// Pauses the editor; a player build goes on.
        /// </summary>
        public static void Break() { }
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "Player": return 8;
                default: return -1;
            }
        }
    }
}
