// Stand-in for UnityEngine.UI.InputField (a UI text field). Nothing is drawn; the typed `call`
// command types into it, and `show` prints its text.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>A text field: setting a different text raises onValueChanged with it.</summary>
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string textValue = string.Empty;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        /// <summary>The text in the field; null is stored as the empty string, as Unity does.</summary>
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

        protected internal override string ShowState() => "(input) \"" + textValue + "\"";
    }
}
