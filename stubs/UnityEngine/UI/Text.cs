// Stand-in for UnityEngine.UI.Text (a UI text label). Nothing is drawn; the typed `show` command
// prints the text.
namespace UnityEngine.UI
{
    /// <summary>A UI text label.</summary>
    public class Text : MaskableGraphic
    {
        private string textValue = string.Empty;

        /// <summary>The text shown; null is stored as the empty string, as Unity does.</summary>
        public virtual string text
        {
            get => textValue;
            set => textValue = value ?? string.Empty;
        }

        protected internal override string ShowState() => "\"" + textValue + "\"";
    }
}
