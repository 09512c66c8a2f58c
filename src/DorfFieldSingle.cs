/*
 * Shows one count on a field, hiding the text's parent object when the count is zero or less.
 */
using UnityEngine;
using UnityEngine.UI;

public class DorfFieldSingle : MonoBehaviour {
    public Transform TopTransform;

    public Text ValueText;

    public void SetValue(int value)
    {
        this.ValueText.transform.parent.gameObject.SetActive(value > 0);

        this.ValueText.text = value.ToString();
    }
}
