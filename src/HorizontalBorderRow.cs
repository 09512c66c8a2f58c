/*
 * Holds the four BorderGO objects of one horizontal row, taken from children 3 to 6 unless set in
 * the inspector, and passes ids, border removal and raycast settings to all four.
 */
using UnityEngine;
using UnityEngine.UI;

public class HorizontalBorderRow : MonoBehaviour {

    public BorderGO TopBorder;
    public BorderGO MiddleTopBorder;
    public BorderGO MiddleBottomBorder;
    public BorderGO BottomBorder;

    private bool initialized;

    /// <summary>
    /// Only unset borders are filled, from children 3, 4, 5 and 6 in top-to-bottom order.
    /// </summary>
    private void Init()
    {
        if (initialized)
            return;

        initialized = true;
        if (TopBorder == null)
            TopBorder = transform.GetChild(3).GetComponent<BorderGO>();
        if(MiddleTopBorder == null)
            MiddleTopBorder = transform.GetChild(4).GetComponent<BorderGO>();
        if (MiddleBottomBorder == null)
            MiddleBottomBorder = transform.GetChild(5).GetComponent<BorderGO>();
        if (BottomBorder == null)
            BottomBorder = transform.GetChild(6).GetComponent<BorderGO>();
    }

    /// <summary>
    /// Each id is stored as the border's Guid and also used as its object name, so id 12 names the
    /// object "12".
    /// </summary>
    public void SetIDs(int topid, int middletopid, int middlebottomid, int bottomid)
    {
        Init();
        TopBorder.Guid = topid;
        TopBorder.gameObject.name = topid.ToString();
        MiddleTopBorder.Guid = middletopid;
        MiddleTopBorder.gameObject.name = middletopid.ToString();
        MiddleBottomBorder.Guid = middlebottomid;
        MiddleBottomBorder.gameObject.name = middlebottomid.ToString();
        BottomBorder.Guid = bottomid;
        BottomBorder.gameObject.name = bottomid.ToString();
    }

    /// <summary>
    /// Calls RemoveBorder on every border, resetting the whole row.
    /// </summary>
    public void ClearAll()
    {
        Init();
        TopBorder.RemoveBorder();
        MiddleTopBorder.RemoveBorder();
        MiddleBottomBorder.RemoveBorder();
        BottomBorder.RemoveBorder();
    }

    /// <summary>
    /// Does not call Init, so the four borders must already be set.
    /// </summary>
    public void ActivateRaycastBlocker(bool enabled)
    {
        TopBorder.BorderImage.raycastTarget = enabled;
        MiddleTopBorder.BorderImage.raycastTarget = enabled;
        MiddleBottomBorder.BorderImage.raycastTarget = enabled;
        BottomBorder.BorderImage.raycastTarget = enabled;
    }
}
