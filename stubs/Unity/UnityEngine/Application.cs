// Stand-in for Unity's UnityEngine.Application on an Android phone: platform, network, frame rate, URLs, quit, level loads.
using System;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Always Android, whatever machine runs this stub.
        /// </summary>
        public static RuntimePlatform platform
        {
            get
            {
                return RuntimePlatform.Android;
            }
        }

        public static NetworkReachability internetReachability
        {
            get
            {
                return Environment.GetEnvironmentVariable("CARRIER") == "1"
                    ? NetworkReachability.ReachableViaCarrierDataNetwork
                    : NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static string dataPath
        {
            get
            {
                return Environment.CurrentDirectory;
            }
        }

        /// <summary>
        /// Only prints the URL in this stub, unlike Unity, which opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            PlayerLoop.quit = true;
        }

        public static void LoadLevel(int index)
        {
            PlayerLoop.level = index;
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            PlayerLoop.level = index;
            return PlayerLoop.levelOp = new AsyncOperation();
        }
    }
}
