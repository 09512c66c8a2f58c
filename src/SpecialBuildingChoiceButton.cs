/*
 * One button in the special-building picker, used in two modes. The mode depends on whether a game
 * is running. During a game, a click asks the message layer to place a worker, if needed, and to
 * complete the choose-building action, then closes the chooser. Outside a game, a click toggles
 * this building in a custom selection. That selection is stored in PlayerPrefs under the building
 * type's name, and the new-game manager's CustomBuildingsSelected counter is kept in step with it.
 */
using Assets.Scripts.ABVSpecific;
using ddNet.Logic.ABV.Model;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SpecialBuildingChoiceButton : MonoBehaviour
{
    public Guid PlayerId;
    [SerializeField]
    private BuildingType BuildingType;
    [HideInInspector]
    public bool SkipWorkerPlacement;

    /// <summary>
    /// Found by name under this button. It shows whether the building is in the custom selection.
    /// </summary>
    private Image checkmark;
    private bool initalized = false;

    public void Start()
    {
        Init();
    }

    /// <summary>
    /// Guarded so that the search runs once, whether Start or InitforCustom reaches it first.
    /// Children are scanned from last to first, so if several are named "Checkmark", the
    /// lowest-index one is kept.
    /// </summary>
    private void Init()
    {
        if (initalized)
        {
            return;
        }
        initalized = true;
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            if (transform.GetChild(i).name == "Checkmark")
            {
                checkmark = transform.GetChild(i).GetComponent<Image>();
            }
        }

        checkmark.gameObject.SetActive(false);
    }

    public void Clicked()
    {
        if (GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid != Guid.Empty)
        {
            Game data = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
            // The worker goes to the Fortress field while it is free and to the SpecialBuilding
            // field once the Fortress is occupied.
            ActionFieldType fieldtype = ActionFieldType.Fortress;
            if (data.ActionFields[fieldtype].OccupiedBy != Guid.Empty)
            {
                fieldtype = ActionFieldType.SpecialBuilding;
            }

            // Set by the chooser when a worker has already been placed for this choice, so only
            // the building choice is sent.
            if (!SkipWorkerPlacement)
            {
                MessageManager.Instance.RequestPlaceWorker(this.PlayerId, fieldtype);
            }

            MessageManager.Instance.RequestCompleteActionChooseBuilding(this.PlayerId, BuildingType);

            SpecialBuildingChooserManager.Instance.Hide();
        }
        else
        {
            // The PlayerPrefs flag is 1 when selected and 0 or absent otherwise. Each toggle moves
            // the counter by one in the same direction.
            if (PlayerPrefs.GetInt(this.BuildingType.ToString(), 0) == 1)
            {
                PlayerPrefs.SetInt(this.BuildingType.ToString(), 0);
                checkmark.gameObject.SetActive(false);
                (((ABVNewGameManager)NewGameManager.Instance)).CustomBuildingsSelected--;
            }
            else
            {
                PlayerPrefs.SetInt(this.BuildingType.ToString(), 1);
                checkmark.gameObject.SetActive(true);
                (((ABVNewGameManager)NewGameManager.Instance)).CustomBuildingsSelected++;
            }
        }
    }

    /// <summary>
    /// Restores the checkmark from the stored flag and adds one to CustomBuildingsSelected for each
    /// stored selection.
    /// </summary>
    public void InitforCustom(bool canactivate)
    {
        Init();

        this.GetComponent<Button>().interactable = canactivate;

        if (PlayerPrefs.GetInt(this.BuildingType.ToString(), 0) == 1)
        {
            checkmark.gameObject.SetActive(true);
            (((ABVNewGameManager)NewGameManager.Instance)).CustomBuildingsSelected++;
        }
        else
        {
            checkmark.gameObject.SetActive(false);
        }
    }
}
