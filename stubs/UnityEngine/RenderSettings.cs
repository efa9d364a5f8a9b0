// Stand-in for UnityEngine.RenderSettings and DynamicGI (Unity cannot run here): the scene's lighting and fog
// settings are kept for the game to read back; there is no lighting to update.
namespace UnityEngine
{
    public sealed class RenderSettings : Object
    {
        public static float ambientIntensity { get; set; } = 1f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
    }

    public sealed class DynamicGI
    {
        public static void UpdateEnvironment()
        {
        }
    }
}
