/*
 * Shows a "present/all" count and one of five animal icons, and sets how the Animal3DDragHandler
 * on the same object may start a drag. SetContent and SetType are independent, so either can be
 * called first or repeated to refresh the display.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;
using Assets.Scripts.GameScreen;


public class AnimalAmount : MonoBehaviour
{
    public Text Amount;

    [HideInInspector]
    public int AmountData;

    [SerializeField]
    private Image AnyTypeImage;

    [SerializeField]
    private Image SheepTypeImage;

    [SerializeField]
    private Image PigTypeImage;

    [SerializeField]
    private Image CowTypeImage;

    [SerializeField]
    private Image HorseTypeImage;

    public void SetContent(int present, int all)
    {
        AmountData = present;
        // For example, SetContent(3, 5) shows "3/5" and stores 3 in AmountData.
        Amount.text = present + "/" + all;
    }

    public void SetType(AnimalType animalType)
    {
        GetComponent<Animal3DDragHandler>().AnimalType = animalType;
        // The Any type gets DragTriggerDir.None, so its handler never starts a drag; every
        // specific type can start one in either direction.
        if (AnimalType.Any == animalType)
            GetComponent<Animal3DDragHandler>().DragTriggerDir = DragTriggerDir.None;
        else
            GetComponent<Animal3DDragHandler>().DragTriggerDir = DragTriggerDir.Both;


        // All icons are hidden first so a type change never leaves two visible; a type missing
        // from the switch leaves none shown.
        AnyTypeImage.gameObject.SetActive(false);
        SheepTypeImage.gameObject.SetActive(false);
        PigTypeImage.gameObject.SetActive(false);
        CowTypeImage.gameObject.SetActive(false);
        HorseTypeImage.gameObject.SetActive(false);
        switch (animalType)
        {
        case AnimalType.Any:
            AnyTypeImage.gameObject.SetActive(true);
            break;
        case AnimalType.Cow:
            CowTypeImage.gameObject.SetActive(true);
            break;
        case AnimalType.Horse:
            HorseTypeImage.gameObject.SetActive(true);
            break;
        case AnimalType.Pig:
            PigTypeImage.gameObject.SetActive(true);
            break;
        case AnimalType.Sheep:
            SheepTypeImage.gameObject.SetActive(true);
            break;
        }
    }
}
