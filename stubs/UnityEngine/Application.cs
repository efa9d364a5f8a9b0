// Stand-in for UnityEngine.Application (Unity cannot run here): a desktop player whose data folder, identifier,
// version and network state the host sets, and the scene loads of the stand-in's scene table.
namespace UnityEngine
{
    public sealed class Application
    {
        /// <summary>
        /// These are settable here so the host can choose them; in Unity, these four properties are
        /// read-only and come from the device and the build.
        /// </summary>
        public static string persistentDataPath { get; set; } = ".";
        public static string identifier { get; set; } = "";
        public static string version { get; set; } = "";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// This is always LinuxPlayer here, while Unity reports the platform that is actually
        /// running.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static int loadedLevel
        {
            get { return Engine.LoadedLevel; }
        }

        public static string loadedLevelName
        {
            get { return Engine.LoadedLevelName; }
        }

        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(Engine.SceneIndex(name), null);
        }

        public static void LoadLevel(int index)
        {
            Engine.RequestLoad(index, null);
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            AsyncOperation operation = new AsyncOperation();
            Engine.RequestLoad(Engine.SceneIndex(levelName), operation);
            return operation;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }
}
