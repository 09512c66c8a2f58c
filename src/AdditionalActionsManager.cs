/*
 * Rebuilds a row of extra action buttons for one player. UpdateInfo keeps an action only if every
 * one of its preconditions holds for the current game, and spawns a pooled button under this
 * transform for it. Clear despawns them again. UpdateInfo does not clear first, so callers run
 * Clear before it or the buttons pile up.
 */
using UnityEngine;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Controllers;
using Assets.Scripts.GameScreen.HUD;

using System.Collections.Generic;

public class AdditionalActionsManager : zfMonoBehaviourSingleton<AdditionalActionsManager> {

	/// <summary>
	/// Remembered so that a clicked button can send its request for this same player.
	/// </summary>
	public Player CurrentPlayer;

	/// <summary>
	/// Pooled buttons spawned by UpdateInfo; Clear returns each one to TrashMan.
	/// </summary>
	List<GameObject> children = new List<GameObject>();

	public void Clear()
	{
		foreach (GameObject go in children)
		{
			TrashMan.despawn(go);
		}
		children.Clear();
	}

	public void UpdateInfo(Player player)
	{
		CurrentPlayer = player;
				
		foreach (ddNet.Logic.ABV.Model.Actions.OptionalAction item in player.AdditionalActions)
		{
			bool shown = true;

			// One failing precondition is enough to hide the action. An action with no
			// preconditions is always shown.
			foreach (ddNet.Logic.ABV.Model.Preconditions.IPrecondition pc in item.Preconditions)
			{
                if (!PreconditionController.EvaluatePrecondition(pc,
                                                                 GameHolder._.GetCurrentGameData().Data,
                                                                 CurrentPlayer, true))
                {
                    shown = false;
                    break;
                }
			}
			
			if (!shown) continue;

			// The prefab is picked by the action's LocaCode. Pooled objects may come back with an
			// old scale, so scale is reset to 1.
			GameObject go = TrashMan.spawn(PrefabHolder._.GetActionButton(item.LocaCode), Vector3.zero, default(Quaternion));
			go.transform.localScale = new Vector3(1, 1, 1);
			
			// The parent is set without keeping world position, so the button lays out in local
			// space at the origin.
			go.transform.SetParent(transform, false);
			go.transform.localPosition = Vector3.zero;

			children.Add(go);
		}

	}
}
