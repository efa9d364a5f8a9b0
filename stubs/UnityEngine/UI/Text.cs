// Stand-in for UnityEngine.UI.Text (Unity cannot run here): keeps the text it shows.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        private string shown = "";

        public virtual string text
        {
            get { return shown; }
            set { shown = value; }
        }
    }
}
