// Stand-in for UnityEngine.Canvas (Unity cannot run here): the root of a piece of UI. Its RectTransforms are
// rectangles in screen pixels, as on a screen-space canvas; an enabled canvas with a GraphicRaycaster is hit
// by the pointer, a higher sortingOrder in front.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}
