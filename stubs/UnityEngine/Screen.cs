// Stand-in for UnityEngine.Screen and SystemInfo (Unity cannot run here): a screen and a device whose size,
// dpi and memory the host sets.
namespace UnityEngine
{
    public sealed class Screen
    {
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
        public static float dpi { get; set; } = 132f;
    }

    public sealed class SystemInfo
    {
        public static int systemMemorySize { get; set; } = 2048;
    }
}
