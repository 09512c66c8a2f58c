/*
 * Manages the worker tokens shown for the current player and turns a chosen action field into a
 * placement request. Init rebuilds the token row under this object, Clear despawns tokens and
 * hides the turn buttons, and TestField records the field that Confirm later sends through
 * MessageManager. SelectedWorker and SelectedFieldType are the shared state: drop handlers set
 * SelectedWorker, while Init and AnimateWorker reset it. AnimateWorker flies a token to a field's
 * occupant image and returns a promise that resolves when the flight ends, after which the token
 * is despawned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using ddNet.Logic.ABV.Model;
using System.Linq;
using Assets.Scripts.GameScreen;
using Promises;

public class WorkerPlacementManager : zfMonoBehaviourSingleton<WorkerPlacementManager>
{
	/// <summary>
	/// Holds the token currently being placed; it is null after Init or after an animation
	/// completes.
	/// </summary>
	public HUDObjectDragHandler SelectedWorker { get; set; }

	/// <summary>
	/// Holds the field chosen by TestField and sent by Confirm; it is None after Init.
	/// </summary>
	public ActionFieldType SelectedFieldType { get; set; }

	[SerializeField]
	private GameObject WorkerP1Prefab;
	[SerializeField]
	private GameObject WorkerP2Prefab;

	public void Clear()
	{
		// Children whose names contain "AP" are kept, and every other child is treated as a worker
		// token. They are gathered first so the child list is not changed while the foreach walks
		// it.
		var tokens = new List<GameObject>();
		foreach (Transform child in transform)
		{
			if (!(child.name.Contains("AP")))
			{
				tokens.Add(child.gameObject);
			}
		}
		foreach (GameObject go in tokens)
		{
			TrashMan.despawn(go);
		}
		MainGameScreenManager._.HideConfirm();
		MainGameScreenManager._.HideUndo();
		MainGameScreenManager._.HideEndTurn();
	}

    public void Init(int workeramount, int playernumber)
    {
        Clear();

        SelectedFieldType = ActionFieldType.None;
        // A previously placed token would otherwise stay on its field's handler, because Clear
        // only looks at this object's own children.
        if (SelectedWorker != null)
        {
            TrashMan.despawn(SelectedWorker.gameObject);
            SelectedWorker = null;
        }

        MainGameScreenManager.Instance.InteractionType = Assets.Scripts.GameScreen.InteractionType.Worker;

        // Player number 2 selects the P2 prefab; any other value falls back to P1.
        GameObject workerPrefab = WorkerP1Prefab;

        if (playernumber == 2)
        {
            workerPrefab = WorkerP2Prefab;
        }

        // Spawns one token per remaining action, each at this object's local origin with unit
        // scale. A workeramount of zero or less spawns none.
        for (int a = 0; a < workeramount; a++)
        {         
            GameObject newWorker = TrashMan.spawn(workerPrefab, new Vector3(), new Quaternion());
            newWorker.transform.SetParent(transform);
            newWorker.transform.localPosition = new Vector3();
            newWorker.transform.localScale = new Vector3(1, 1, 1);
            var wa = newWorker.GetComponent<WorkerImage>();
            // The token's index picks which of its three images shows: 0 shows Image1W, 1 shows
            // Image2W, and 2 or more shows Image3W. For example, workeramount 4 gives 1W, 2W, 3W,
            // 3W.
            switch (a)
            {
                case 2:
                    wa.Image1W.SetActive(false);
                    wa.Image2W.SetActive(false);
                    wa.Image3W.SetActive(true);
                    break;
                case 1:
                    wa.Image1W.SetActive(false);
                    wa.Image2W.SetActive(true);
                    wa.Image3W.SetActive(false);
                    break;
                case 0:
                    wa.Image1W.SetActive(true);
                    wa.Image2W.SetActive(false);
                    wa.Image3W.SetActive(false);
                    break;

                default:
                    wa.Image1W.SetActive(false);
                    wa.Image2W.SetActive(false);
                    wa.Image3W.SetActive(true);
                    break;

            }
        }
    }

	public void TestField(ActionFieldType targetField)
	{
		Game game = GameHolder.Instance.GetCurrentGameData().Data;
		// Stores the field so Confirm, invoked later from the confirm button, knows which field to
		// request.
		SelectedFieldType = targetField;
		ActionField field = game.ActionFields[SelectedFieldType];
		// Previews the field's resource pool for the current player in the HUD; nothing is sent to
		// the game here.
		MainGameScreenManager.Instance.TryHUD(game.CurrentPlayer, field.RessourcePool, TradeController.TradeType.HUD);
	}

	public void Confirm()
	{
		SoundManager.Instance.Play("Confirm");
        
		// Uses the same step and field list as WorkerDropHandler.OnDrop. A pair that does not
		// match returns after the sound without sending a request, and a match advances the
		// tutorial before sending.
		if (MainGameScreenManager.Instance.InTutorial)
		{
			if (!(MainGameScreenManager.Instance.TutorialStep == 22 && SelectedFieldType == ActionFieldType.Forestry)
				&& !(MainGameScreenManager.Instance.TutorialStep == 25 && SelectedFieldType == ActionFieldType.EarnFarmFields)
				&& !(MainGameScreenManager.Instance.TutorialStep == 30 && SelectedFieldType == ActionFieldType.Breeding)
				&& !(MainGameScreenManager.Instance.TutorialStep == 37 && SelectedFieldType == ActionFieldType.Swamp)
				&& !(MainGameScreenManager.Instance.TutorialStep == 39 && SelectedFieldType == ActionFieldType.FutterTrog)
				&& !(MainGameScreenManager.Instance.TutorialStep == 42 && SelectedFieldType == ActionFieldType.Quarry)
				&& !(MainGameScreenManager.Instance.TutorialStep == 47 && SelectedFieldType == ActionFieldType.CollectionSite)
				&& !(MainGameScreenManager.Instance.TutorialStep == 49 && SelectedFieldType == ActionFieldType.Stallstallung)
				&& !(MainGameScreenManager.Instance.TutorialStep == 53 && SelectedFieldType == ActionFieldType.EarnFarmFields)
				&& !(MainGameScreenManager.Instance.TutorialStep == 58 && SelectedFieldType == ActionFieldType.ClayPit)
				&& !(MainGameScreenManager.Instance.TutorialStep == 60 && SelectedFieldType == ActionFieldType.EarnFarmFields)
				&& !(MainGameScreenManager.Instance.TutorialStep == 63 && SelectedFieldType == ActionFieldType.FutterTrog)
				&& !(MainGameScreenManager.Instance.TutorialStep == 67 && SelectedFieldType == ActionFieldType.Forestry)
				&& !(MainGameScreenManager.Instance.TutorialStep == 68 && SelectedFieldType == ActionFieldType.Farm)
				&& !(MainGameScreenManager.Instance.TutorialStep == 69 && SelectedFieldType == ActionFieldType.Stallstallung)
				)
			{
				return;
			}
			MainGameScreenManager.Instance.AdvanceTutorial();
		}

		// The request carries only the current player and the field; the selected token is left
		// where it is.
		MessageManager.Instance.RequestPlaceWorker(GameHolder.Instance.GetCurrentGameData().Data.CurrentPlayer, SelectedFieldType);
	}

	public Promise AnimateWorker(ActionFieldType targetField)
	{
		// Resolved from the size tween's completion callback, so callers can wait for the flight
		// to finish.
		var promise = new Deferred();

		Image targetimage = null;

		// DropHandlers is indexed by the enum's integer value, so its order must follow
		// ActionFieldType.
		if (targetField == ActionFieldType.SpecialBuilding || targetField == ActionFieldType.Fortress)
		{
			if (targetField == ActionFieldType.Fortress)
			{
				// Animations always target the player 1 image position. SpecialBuilding uses child
				// 9 of the Fortress handler, its player 1 occupant image.
				targetimage = DorfManager.Instance.DropHandlers[(int)targetField].WorkerImageP1;
			}
			else
			{
				targetimage = DorfManager.Instance.DropHandlers[(int)ActionFieldType.Fortress].transform.GetChild(9).GetComponent<Image>();
			}
		}
		else
		{
			targetimage = DorfManager.Instance.DropHandlers[(int)targetField].WorkerImageP1;
		}

		// Without a token from a drop, the first child not named "AP" is used; failing that, a new
		// token for the current player is spawned.
		if (SelectedWorker == null)
		{
			foreach (Transform child in transform)
			{
				if (!(child.name.Contains("AP")))
				{
					SelectedWorker = child.GetComponent<HUDObjectDragHandler>();
					break;
				}
			}
			if (SelectedWorker == null)
			{
				Game game = GameHolder.Instance.GetCurrentGameData().Data;

				int playernumber = 1;
				if (game.CurrentPlayer != game.PlayerOneID)
				{
					playernumber = 2;
				}

				GameObject workerPrefab = WorkerP1Prefab;

				if (playernumber == 2)
				{
					workerPrefab = WorkerP2Prefab;
				}

				GameObject newWorker = TrashMan.spawn(workerPrefab, new Vector3(), new Quaternion());
				newWorker.transform.SetParent(transform);
				newWorker.transform.localPosition = new Vector3();
				newWorker.transform.localScale = new Vector3(1, 1, 1);
				SelectedWorker = newWorker.GetComponent<HUDObjectDragHandler>();
				// Places the token at this object's origin first, then moves it under the movement
				// layer. SetParent keeps the world position, so the flight starts from here.
				newWorker.transform.SetParent(MovementLayerManager.Instance.transform);
			}
		}

		SoundManager.Instance.Play("Drag");
		// Position and size tween over the same duration, but only the size tween's completion
		// ends the animation. That callback despawns the token and clears SelectedWorker before
		// resolving.
		Go.to(SelectedWorker.transform, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().position(targetimage.transform.position));
		Go.to(SelectedWorker.GetComponent<RectTransform>(), ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().vector2Prop("sizeDelta", targetimage.GetComponent<RectTransform>().sizeDelta).onComplete(tween =>
		{
			SoundManager.Instance.Play("Drop");
			TrashMan.despawn(SelectedWorker.gameObject);
			SelectedWorker = null;
			promise.Resolve();
		}));

		return promise.Promise();
	}
}
