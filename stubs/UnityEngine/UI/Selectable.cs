// Stand-in for UnityEngine.UI.Selectable (Unity cannot run here): the base of the UI controls, with the graphic
// it tints and whether it can be used. As when a control is added in the editor, the graphic on its own object
// is taken if the scene sets none.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public Graphic targetGraphic;
        private bool isInteractable = true;

        public bool interactable
        {
            get { return isInteractable; }
            set { isInteractable = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        private void Awake()
        {
            if (targetGraphic == null)
            {
                targetGraphic = GetComponent<Graphic>();
            }
        }

        public virtual bool IsInteractable()
        {
            return isInteractable;
        }
    }
}
