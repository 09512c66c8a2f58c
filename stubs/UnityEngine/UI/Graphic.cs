// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (the base of the UI parts that draw).
// Nothing is drawn; colour and raycast settings are kept for the code and the pointer stand-in.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Base of the UI parts that draw something.</summary>
    public abstract class Graphic : UIBehaviour
    {
        /// <summary>The tint of the graphic (white by default).</summary>
        public virtual Color color { get; set; } = Color.white;

        /// <summary>Whether the pointer can hit this graphic.</summary>
        public virtual bool raycastTarget { get; set; } = true;
    }

    /// <summary>A graphic that a Mask can clip.</summary>
    public abstract class MaskableGraphic : Graphic
    {
    }
}
