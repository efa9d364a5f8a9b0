// Stand-in for UnityEngine.Light (Unity cannot run here): keeps the intensity and colour the game sets and reads.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
    }
}
