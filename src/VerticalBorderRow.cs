/*
 * Holds the three stacked border objects of one vertical border column and fills any unset
 * reference from children 0 to 2 on first use. It gives the borders ids, clears them and toggles
 * whether they take clicks.
 */
using UnityEngine;
using UnityEngine.UI;

public class VerticalBorderRow : MonoBehaviour
{
    public BorderGO TopBorder;
    public BorderGO MiddleBorder;
    public BorderGO BottomBorder;

    bool initialized = false;


    /// <summary>
    /// Runs only once, and a reference set in the inspector takes precedence over the child order.
    /// </summary>
    void Init()
    {
        if (initialized)
            return;
        initialized = true;
        if (TopBorder == null)
        {
            TopBorder = transform.GetChild(0).GetComponent<BorderGO>();
        }
        if (MiddleBorder == null)
        {
            MiddleBorder = transform.GetChild(1).GetComponent<BorderGO>();
        }
        if (BottomBorder == null)
        {
            BottomBorder = transform.GetChild(2).GetComponent<BorderGO>();
        }
    }

    public void SetIDs(int topid, int middleid, int bottomid)
    {
        Init();
        TopBorder.Guid = topid;
        // The object's name mirrors its id.
        TopBorder.gameObject.name=topid.ToString();
        MiddleBorder.Guid = middleid;
        MiddleBorder.gameObject.name = middleid.ToString();
        BottomBorder.Guid = bottomid;
        BottomBorder.gameObject.name = bottomid.ToString();
    }

    public void ClearAll()
    {
        Init();
        TopBorder.RemoveBorder();
        MiddleBorder.RemoveBorder();
        BottomBorder.RemoveBorder();
    }

    /// <summary>
    /// Does not call Init, so the border references must be set in the inspector or by an earlier
    /// SetIDs or ClearAll.
    /// </summary>
    public void ActivateRaycastBlocker(bool enabled)
    {
        TopBorder.BorderImage.raycastTarget = enabled;
        MiddleBorder.BorderImage.raycastTarget = enabled;
        BottomBorder.BorderImage.raycastTarget = enabled;
    }
}
