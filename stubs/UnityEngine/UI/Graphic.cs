// Stand-in for UnityEngine.UI.Graphic (Unity cannot run here): the base of the UI pieces that show something;
// nothing is drawn, the colour is kept, and the event system hits a graphic whose raycastTarget is on.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color graphicColor = Color.white;
        public bool raycastTarget = true;

        public virtual Color color
        {
            get { return graphicColor; }
            set { graphicColor = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void SetNativeSize()
        {
        }
    }
}
