// Stand-in for UnityEngine.Texture and Texture2D (Unity cannot run here): blank images with a size.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            name = "";
        }
    }
}
