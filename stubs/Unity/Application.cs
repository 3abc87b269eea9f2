// Stand-in for Unity's UnityEngine.Application: the client runs as in the editor's play mode (isEditor is true).
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        English = 10,
        Russian = 30
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static bool isEditor
        {
            get { return true; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static RuntimePlatform platform
        {
            // Fixed whatever the host is, where Unity reports the platform actually running.
            get { return RuntimePlatform.LinuxEditor; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d", "Program");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }

        public static SystemLanguage systemLanguage
        {
            // Only Russian or English; Unity reports the system's actual language.
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English; }
        }

        public static void OpenURL(string url)
        {
            // Only logs the address; Unity opens it in the default browser.
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var handler = logMessageReceived;
            if (handler == null)
                return;
            // как у Unity: исключение подписчика остаётся в движке и не доходит до того, кто пишет в лог
            try
            {
                handler(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                lock (Console.Out)
                    Console.WriteLine("Exception in log callback: " + e);
            }
        }

        // новый запуск (Engine.Reset) начинается без подписчиков, как новый сеанс игры
        internal static void ResetLog()
        {
            logMessageReceived = null;
        }
    }
}
