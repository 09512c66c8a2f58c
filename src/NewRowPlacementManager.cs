/*
 * Runs the choice of a direction in which to add a row to the current player's farm. Init spawns
 * the draggable new-row object. TestDirection, called on a drop, shows a preview row along with
 * Confirm and Undo buttons. Confirm sends the direction as a request, and Undo removes the preview
 * and runs Init again.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NewRowPlacementManager : zfMonoBehaviourSingleton<NewRowPlacementManager>
{
	/// <summary>
	/// Children are gathered first so the transform's child set is not changed while it is being
	/// enumerated; any child whose name contains "AP" is kept.
	/// </summary>
	public void Clear()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (Transform child in base.transform)
		{
			if (!child.name.Contains("AP"))
			{
				list.Add(child.gameObject);
			}
		}
		foreach (GameObject child in list)
		{
			TrashMan.despawn(child);
		}
	}

	public void Init(Player player)
	{
		zfMonoBehaviourSingleton<MainGameScreenManager>.@_.GuidToPlayAreas[player.Id].ActivateRowRaycasts();
		// Clearing before the spawn keeps a single new-row object, even when Undo calls Init
		// again.
		this.Clear();
		zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InteractionType = InteractionType.NewRow;
		this.PlacingPlayer = player;
		GameObject newRow = TrashMan.spawn(this.newRowPrefab);
		newRow.transform.localScale = new Vector3(1f, 1f, 1f);
		newRow.transform.SetParent(base.transform, false);
		newRow.transform.localPosition = new Vector3(0f, 0f, 0f);
	}

	public void TestDirection(BorderDirection direction)
	{
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Erweiterung");
		Game game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
		this.selectedDirection = direction;
		PlayerAreaManager playerAreaManager = zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.LeftPlayArea;
		// The play area is chosen by the game's current player, whereas Confirm sends
		// PlacingPlayer.
		if (game.CurrentPlayer != zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.DirectionToGuid[BorderDirection.Left])
		{
			playerAreaManager = zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.RightPlayArea;
		}
		playerAreaManager.TestDirectionRow(direction);
		zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.ShowConfirmAction(new Action(this.Confirm));
		zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.ShowUndoAction(new Action(this.Undo));
	}

	public void Confirm()
	{
		if (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InTutorial)
		{
			// Matches the drop rule so a direction can't be confirmed outside tutorial step 61 or
			// as Top.
			if (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.TutorialStep != 61 || this.selectedDirection == BorderDirection.Top)
			{
				return;
			}
			zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.AdvanceTutorial();
		}
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Confirm");
		zfMonoBehaviourSingleton<MainGameScreenManager>.@_.HideUndo();
		// The direction sent is the last one passed to TestDirection.
		zfMonoBehaviourSingleton<MessageManager>.Instance.RequestCompleteActionDirection(this.PlacingPlayer.Id, this.selectedDirection);
	}

	public void Undo()
	{
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Undo");
		zfMonoBehaviourSingleton<MainGameScreenManager>.@_.HideConfirm();
		Game game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
		PlayerAreaManager playerAreaManager = zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.LeftPlayArea;
		if (game.CurrentPlayer != zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.DirectionToGuid[BorderDirection.Left])
		{
			playerAreaManager = zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.RightPlayArea;
		}
		playerAreaManager.RemoveTestDirection(this.selectedDirection);
		// Init respawns the draggable row, because the drop returned the earlier one to the pool.
		this.Init(this.PlacingPlayer);
	}

	public Player PlacingPlayer;

	[SerializeField]
	private GameObject newRowPrefab;

	private BorderDirection selectedDirection;
}
