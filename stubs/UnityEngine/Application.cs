// Stand-in for the Unity engine: Application (platform, data folder, URLs, screenshots, quitting, log callback).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

        public static RuntimePlatform platform => RuntimePlatform.Android;

        // UNITY_PERSISTENT_DATA_PATH moves the folder, so that each test and each player keeps its own.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "towerconstruction3d");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) { (Terminal.Output ?? Console.Out).WriteLine("OpenURL " + url); }

        // A relative file name lands in persistentDataPath; the picture is blank, there being no renderer.
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }

        public static void Quit() { EngineLoop.RequestQuit(); }
    }
}
