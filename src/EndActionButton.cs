/*
 * A button handler that, when clicked, first clears the fence-placing display and then asks the
 * message manager to end the current action for the stored player.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.GameScreen;

using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;


public class EndActionButton : MonoBehaviour {
	public Guid PlayerGuid;
	public void Clicked(){
		zfMonoBehaviourSingleton<BorderPlacementManager>.Instance.Clear();
		zfMonoBehaviourSingleton<MessageManager>.Instance.RequestEndAction(PlayerGuid);
	}
}
