/*
 * Represents one worker action field on the board: it shows who occupies the field, greys it out
 * when it cannot be used, and accepts worker tokens dropped onto it. UpdateDisplay reads the
 * current game from GameHolder and toggles child objects from each field's OccupiedBy and from the
 * current player's blocking preconditions. OnDrop runs the same occupancy and precondition checks,
 * then parks the dragged token on the field and hands off to WorkerPlacementManager. Fortress and
 * SpecialBuilding go through the special-building chooser with an undo; other fields go through
 * TestField and a confirm button. Fortress and SpecialBuilding share one handler, and the drop
 * target switches between them by occupancy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets._DDNetSharedScripts.UI.EmptyEventHandlers;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Controllers;
using System.Linq;
using Assets.Scripts.GameScreen;

public class WorkerDropHandler : MonoBehaviour, IEmptyDropHandler, IPointerUpHandler
{
	[SerializeField]
	private ActionFieldType fieldType;
	public Image WorkerImageP1;
	public Image WorkerImageP2;
	public Image InactiveImage;
	public GameObject Animation;
	public GameObject HideOnOccupied;

	public void Start()
	{
		// References left unassigned in the inspector fall back to fixed child positions, so the
		// prefab's child order must match these indices.
		if (InactiveImage == null)
		{
			InactiveImage = transform.GetChild(0).GetComponent<Image>();
		}

		if (WorkerImageP1 == null)
		{
			WorkerImageP1 = transform.GetChild(6).GetComponent<Image>();
		}
		if (WorkerImageP2 == null)
		{
			WorkerImageP2 = transform.GetChild(7).GetComponent<Image>();
		}

		var clickSounds = transform.GetComponent<AnimalAnimator>();
	}

	public void UpdateDisplay()
	{
		Game game = GameHolder.Instance.GetCurrentGameData().Data;

		bool inactive = false;
		if (fieldType == ActionFieldType.Fortress || fieldType == ActionFieldType.SpecialBuilding)
		{
			WorkerImageP1.gameObject.SetActive(game.ActionFields[ActionFieldType.Fortress].OccupiedBy == game.PlayerOneID);
			WorkerImageP2.gameObject.SetActive(game.ActionFields[ActionFieldType.Fortress].OccupiedBy == game.PlayerTwoID);

			transform.GetChild(9).gameObject.SetActive(game.ActionFields[ActionFieldType.SpecialBuilding].OccupiedBy == game.PlayerOneID);
			transform.GetChild(10).gameObject.SetActive(game.ActionFields[ActionFieldType.SpecialBuilding].OccupiedBy == game.PlayerTwoID);

			if (game.ActionFields[ActionFieldType.SpecialBuilding].OccupiedBy != System.Guid.Empty)
			{
				inactive = true;
			}
		}
		else
		{
			WorkerImageP1.gameObject.SetActive(game.ActionFields[fieldType].OccupiedBy == game.PlayerOneID);
			WorkerImageP2.gameObject.SetActive(game.ActionFields[fieldType].OccupiedBy == game.PlayerTwoID);

			if (game.ActionFields[fieldType].OccupiedBy != System.Guid.Empty)
			{
				inactive = true;
			}
		}

		// Preconditions are evaluated for the current player, so with no current player
		// (Guid.Empty) this check is skipped and only occupancy decides. Any failing precondition
		// marked Blocking greys the field out; failures that are not blocking are ignored.
		if (game.CurrentPlayer != System.Guid.Empty)
		{
			foreach (var action in game.ActionFields[fieldType].OnUseAction)
			{
				if (action.Preconditions != null)
				{
					foreach (var precondition in action.Preconditions)
					{
						if (!PreconditionController.EvaluatePrecondition(precondition, game, game.Players[game.CurrentPlayer], true))
						{
							if (precondition.Blocking)
							{
								inactive = true;
							}
						}
					}
				}
			}
		}

		InactiveImage.gameObject.SetActive(inactive);

		// Both extra objects are optional: Animation is shown while the field is occupied, and
		// HideOnOccupied is shown while it is empty.
		if (Animation != null)
		{
			Animation.SetActive(game.ActionFields[fieldType].OccupiedBy != System.Guid.Empty);
		}

		if (HideOnOccupied != null)
		{
			HideOnOccupied.SetActive(game.ActionFields[fieldType].OccupiedBy == System.Guid.Empty);
		}
	}

	public void OnDrop(PointerEventData eventData)
	{
		// A drop counts only for a token that is still mid-drag while the screen is in
		// worker-placement mode.
		if (HUDObjectDragHandler.draggedObject == null || HUDObjectDragHandler.draggedObject.DragState != DragState.Dragging || MainGameScreenManager.Instance.InteractionType != Assets.Scripts.GameScreen.InteractionType.Worker)
		{
			return;
		}

		if (MainGameScreenManager.Instance.InTutorial)
		{
			// In the tutorial, only the listed step and field pairs accept a drop, and every other
			// drop is ignored. Confirm repeats the same list, so both must be edited together.
			if (!(MainGameScreenManager.Instance.TutorialStep == 22 && fieldType == ActionFieldType.Forestry)
				&& !(MainGameScreenManager.Instance.TutorialStep == 25 && fieldType == ActionFieldType.EarnFarmFields)
				&& !(MainGameScreenManager.Instance.TutorialStep == 30 && fieldType == ActionFieldType.Breeding)
				&& !(MainGameScreenManager.Instance.TutorialStep == 37 && fieldType == ActionFieldType.Swamp)
				&& !(MainGameScreenManager.Instance.TutorialStep == 39 && fieldType == ActionFieldType.FutterTrog)
				&& !(MainGameScreenManager.Instance.TutorialStep == 42 && fieldType == ActionFieldType.Quarry)
				&& !(MainGameScreenManager.Instance.TutorialStep == 47 && fieldType == ActionFieldType.CollectionSite)
				&& !(MainGameScreenManager.Instance.TutorialStep == 49 && fieldType == ActionFieldType.Stallstallung)
				&& !(MainGameScreenManager.Instance.TutorialStep == 53 && fieldType == ActionFieldType.EarnFarmFields)
				&& !(MainGameScreenManager.Instance.TutorialStep == 58 && fieldType == ActionFieldType.ClayPit)
				&& !(MainGameScreenManager.Instance.TutorialStep == 60 && fieldType == ActionFieldType.EarnFarmFields)
				&& !(MainGameScreenManager.Instance.TutorialStep == 63 && fieldType == ActionFieldType.FutterTrog)
				&& !(MainGameScreenManager.Instance.TutorialStep == 67 && fieldType == ActionFieldType.Forestry)
				&& !(MainGameScreenManager.Instance.TutorialStep == 68 && fieldType == ActionFieldType.Farm)
				&& !(MainGameScreenManager.Instance.TutorialStep == 69 && fieldType == ActionFieldType.Stallstallung)
				)
			{
				return;			
			}
		}

		var game = GameHolder.Instance.GetCurrentGameData().Data;

		// The order of these two redirects matters. For example, with Fortress held by a player, a
		// drop on Fortress passes the first test unchanged and the second switches it to
		// SpecialBuilding, which is then used only if it is free. With Fortress empty, a drop
		// aimed at SpecialBuilding lands on Fortress and stays there.
		if (fieldType == ActionFieldType.SpecialBuilding && game.ActionFields[ActionFieldType.Fortress].OccupiedBy == System.Guid.Empty)
		{
			fieldType = ActionFieldType.Fortress;
		}

		if (fieldType == ActionFieldType.Fortress && game.ActionFields[ActionFieldType.Fortress].OccupiedBy != System.Guid.Empty)
		{
			fieldType = ActionFieldType.SpecialBuilding;
		}

		if (game.ActionFields[fieldType].OccupiedBy != System.Guid.Empty)
		{
			return;
		}
		
		// Applies the same blocking-precondition test as UpdateDisplay, but here a failure rejects
		// the drop outright.
		foreach (var action in game.ActionFields[fieldType].OnUseAction)
		{
			if (action.Preconditions != null)
			{
				foreach (var precondition in action.Preconditions)
				{
					if (!PreconditionController.EvaluatePrecondition(precondition, game, game.Players[game.CurrentPlayer], true))
					{
						if (precondition.Blocking)
						{
							return;				
						}
					}
				}
			}
		}

		// Clear removes leftover worker tokens and the confirm, undo and end-turn buttons before
		// the dropped token becomes the selected worker.
		WorkerPlacementManager.Instance.Clear();
		WorkerPlacementManager.Instance.SelectedWorker = HUDObjectDragHandler.draggedObject;

		// Parks the token on this field in the Waiting state, so the Dragging check above rejects
		// any further drop of it until its state changes again.
		HUDObjectDragHandler.draggedObject.DragState = DragState.Waiting;
		HUDObjectDragHandler.draggedObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
		HUDObjectDragHandler.draggedObject.transform.position = transform.position;
		HUDObjectDragHandler.draggedObject.transform.SetParent(transform);

		if (fieldType == ActionFieldType.Fortress || fieldType == ActionFieldType.SpecialBuilding)
		{
			// Fortress and SpecialBuilding need a building choice instead of a plain confirm. Undo
			// hides the chooser and rebuilds the worker tokens from the player's ActionsLeft,
			// using player number 2 whenever the current player is not PlayerOne.
			MainGameScreenManager._.UpdateHUDInfos(false);

			SpecialBuildingChooserManager.Instance.Show(true, game.AvailableBuildings, game.AllBuildings.Keys.ToList(), game.CurrentPlayer, false);
			MainGameScreenManager._.ShowUndoAction(() =>
			{
				SpecialBuildingChooserManager._.Hide();

				int playernumber = 1;
				if (game.CurrentPlayer != game.PlayerOneID)
				{
					playernumber = 2;
				}

				WorkerPlacementManager._.Init(game.Players[game.CurrentPlayer].ActionsLeft, playernumber);
			});
		}
		else
		{
			// Other fields preview their resource pool, and the confirm button sends the placement
			// through WorkerPlacementManager.Confirm.
			WorkerPlacementManager.Instance.TestField(fieldType);

			MainGameScreenManager.Instance.ShowConfirmAction(WorkerPlacementManager.Instance.Confirm);
		}
	}

	/// <summary>
	/// Has no pointer-up behaviour; only the interface member exists.
	/// </summary>
	public void OnPointerUp(PointerEventData eventData)
	{
	}
}
