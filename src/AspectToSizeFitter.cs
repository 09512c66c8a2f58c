/*
 * Sets this camera's orthographic size to Factor times the main camera's height-to-width ratio,
 * e.g. 1080/1920 × 490 ≈ 275.6.
 */
using UnityEngine;

public class AspectToSizeFitter : MonoBehaviour
{
    public float Factor = 490f;

    private void Start()
    {
        DoAdjustment();
    }

    [ContextMenu("DoAdjustment")]
    public void DoAdjustment()
    {
        var aspect = (float) Camera.main.pixelHeight/Camera.main.pixelWidth;
        GetComponent<Camera>().orthographicSize = aspect*Factor;
    }
}
