// Stand-in for UnityEngine.UI.InputField (Unity cannot run here): keeps its text and shows it in its text
// component; a change of text runs onValueChanged, and the end of an edit (invoked by the host) runs onEndEdit.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public Text textComponent;
        private string fieldText = "";
        private SubmitEvent endEdit = new SubmitEvent();
        private OnChangeEvent valueChanged = new OnChangeEvent();

        public string text
        {
            get { return fieldText; }
            set
            {
                string newText = value ?? "";
                if (newText == fieldText)
                {
                    return;
                }
                fieldText = newText;
                if (textComponent != null)
                {
                    textComponent.text = fieldText;
                }
                valueChanged.Invoke(fieldText);
            }
        }

        public SubmitEvent onEndEdit
        {
            get { return endEdit; }
            set { endEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return valueChanged; }
            set { valueChanged = value; }
        }
    }
}
