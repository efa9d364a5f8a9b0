// Stand-in for UnityEngine.UI.Image (Unity cannot run here): keeps the sprite it shows; SetNativeSize sizes the
// rectangle to the sprite.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public override void SetNativeSize()
        {
            if (sprite != null && rectTransform != null)
            {
                rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }
}
