// Stand-in for UnityEngine.UI.Scrollbar (Unity cannot run here): keeps its value between 0 and 1; a ScrollRect
// that has it as its horizontal scrollbar follows it.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        private float barValue;

        public float value
        {
            get { return barValue; }
            set { barValue = Mathf.Clamp01(value); }
        }
    }
}
