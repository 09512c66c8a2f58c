using UnityEngine;

/// <summary>
/// Enter/Exit transitions of a UI panel: it fades its CanvasGroup (when it has one) in or out.
/// </summary>
public class zfUGUITweener : zfTweenerBase
{
    protected override void Apply(float amount)
    {
        var group = GetComponent<CanvasGroup>();
        if (group != null)
        {
            group.alpha = amount;
        }
    }
}
