// Stand-in for UnityEngine.UI.InputField (a UI text entry field). Nothing is drawn; the typed
// `show` command prints the text.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>A text entry field: a changed text raises onValueChanged with the new text.</summary>
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string textValue = string.Empty;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        /// <summary>The entered text; null is stored as the empty string, as Unity does.</summary>
        public string text
        {
            get => textValue;
            set
            {
                value = value ?? string.Empty;
                if (textValue == value)
                {
                    return;
                }
                textValue = value;
                onValueChanged.Invoke(textValue);
            }
        }

        protected internal override string ShowState() => "\"" + textValue + "\" (input)";
    }
}
