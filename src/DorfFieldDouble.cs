/*
 * Shows two resource counts for a field. SetValue hides the parent of each count's text when that
 * count is zero or less, and writes both numbers. If FirstRessource is assigned, it grays one
 * resource with its plus sign and whitens the other.
 */
using UnityEngine;
using UnityEngine.UI;

public class DorfFieldDouble : MonoBehaviour {
    public Transform TopTransform;

    public Text firstValueText;
    public Text secondValueText;

    public Image FirstRessource;
    public Image FirstPlus;

    public Image SecondRessource;
    public Image SecondPlus;

    public GameObject Expand;
    public GameObject ExpandText;

    public void SetValue(int firstvalue, int secondvalue)
    {
        this.firstValueText.transform.parent.gameObject.SetActive(firstvalue > 0);
        this.secondValueText.transform.parent.gameObject.SetActive(secondvalue > 0);

        this.firstValueText.text = firstvalue.ToString();
        this.secondValueText.text = secondvalue.ToString();

        if (FirstRessource != null)
        {
            // With counts 2 and 0 the first resource and its plus turn gray and the second pair
            // white; with 0 and 3 the second pair turns gray instead.
            if (firstvalue >= 1)
            {
                this.FirstRessource.color = Color.gray;
                this.FirstPlus.color = Color.gray;
                this.SecondRessource.color = Color.white;
                this.SecondPlus.color = Color.white;
            }
            else
            {
                this.SecondRessource.color = Color.gray;
                this.SecondPlus.color = Color.gray;
                this.FirstRessource.color = Color.white;
                this.FirstPlus.color = Color.white;
            }
        }
    }
}
