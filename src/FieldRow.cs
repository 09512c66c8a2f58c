/*
 * Groups three FarmFieldGO tiles of one row, taken from the first three children unless set in the
 * inspector, and passes id assignment, activation, clearing and raycast settings to all three.
 */
using UnityEngine;
using UnityEngine.UI;

public class FieldRow : MonoBehaviour {

    public FarmFieldGO TopField;

    public FarmFieldGO MiddleField;

    public FarmFieldGO BottomField;

    private bool initialized;

    /// <summary>
    /// Fields set in the inspector are kept; only missing ones are filled from children 0, 1 and 2
    /// in that order.
    /// </summary>
    private void Init()
    {
        if (initialized)
            return;

        initialized = true;
        if (TopField == null)
            TopField = transform.GetChild(0).GetComponent<FarmFieldGO>();
        if(MiddleField == null)
            MiddleField = transform.GetChild(1).GetComponent<FarmFieldGO>();
        if(BottomField == null)
            BottomField = transform.GetChild(2).GetComponent<FarmFieldGO>();
    }

    /// <summary>
    /// Each id becomes both the field's Guid and its object name, and the field is then activated.
    /// </summary>
    public void SetIds(int topid, int middleid, int bottomid)
    {
        Init();
        TopField.Guid = topid;
        TopField.name = topid.ToString();
        MiddleField.Guid = middleid;
        MiddleField.name = middleid.ToString();
        BottomField.Guid = bottomid;
        BottomField.name = bottomid.ToString();

        TopField.Activate();
        MiddleField.Activate();
        BottomField.Activate();
    }

    /// <summary>
    /// Deactivate clears the animals, buildings and drag HUDs on each field.
    /// </summary>
    public void ClearAll()
    {
        Init();
        TopField.Deactivate();
        MiddleField.Deactivate();
        BottomField.Deactivate();
    }

    public void TestRow()
    {
        Init();
        TopField.Activate();
        MiddleField.Activate();
        BottomField.Activate();
    }

    /// <summary>
    /// Does not call Init, so the fields must already be set; InactiveImage may be null, unlike
    /// ActiveImage.
    /// </summary>
    public void ActivateRaycastBlocker(bool enabled)
    {
        TopField.ActiveImage.raycastTarget = enabled;
        MiddleField.ActiveImage.raycastTarget = enabled;
        BottomField.ActiveImage.raycastTarget = enabled;

        if (TopField.InactiveImage != null)
            TopField.InactiveImage.raycastTarget = enabled;
        if (MiddleField.InactiveImage != null)
            MiddleField.InactiveImage.raycastTarget = enabled;
        if (BottomField.InactiveImage != null)
            BottomField.InactiveImage.raycastTarget = enabled;
    }
}
