using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.GameScreen;

using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;


public class EndTurnButton : MonoBehaviour {
	public Guid PlayerId;
	public void Clicked(){
		// Before the phase is checked, the button is hidden and the animal zones are closed, so a
		// second click cannot send the request twice.
		GamePhase currentPhase = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data.GamePhase;
        gameObject.SetActive(false);
        zfMonoBehaviourSingleton<AnimalZoneManager>.Instance.HideAll();
        // In the breeding phase the button ends the whole turn; in every other phase it only ends
        // the current action.
        if(currentPhase == GamePhase.BreedingPhase){
			zfMonoBehaviourSingleton<MessageManager>.Instance.RequestEndTurn(PlayerId);
		}else{
			zfMonoBehaviourSingleton<MessageManager>.Instance.RequestEndAction(PlayerId);
		}
	}
}
