// Stand-in for the Unity engine's Application, Debug and LayerMask.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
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

        public static bool isPlaying
        {
            get { return true; }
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

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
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
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                case "Player": return 8;
                default: return -1;
            }
        }
    }
}
