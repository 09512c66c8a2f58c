using UnityEngine;

/// <summary>
/// Enter/Exit transitions of a scene object: it grows from nothing to its own scale and shrinks
/// back.
/// </summary>
public class zfTransformTweener : zfTweenerBase
{
    private Vector3? fullScale;

    protected override void Apply(float amount)
    {
        if (fullScale == null)
        {
            fullScale = transform.localScale == Vector3.zero ? Vector3.one : transform.localScale;
        }
        transform.localScale = fullScale.Value * amount;
    }
}
