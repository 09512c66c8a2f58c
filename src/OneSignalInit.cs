/*
 * Registers a push-notification open handler at startup and routes each opened notification by the
 * GUID in its payload's "Id" field. An empty GUID skips the intro, or goes to the running-games
 * list or back to the menu. Any other GUID opens that game: before the intro accepts continuation,
 * the load is queued behind the skipped intro; afterwards, the game is switched only if it differs
 * from the current one. The static cancel flag ties the loading blocker's Cancel button to the
 * pending game request.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using IntroManager = ABVIntroManager;
using MenuScreenManager = MenuManager;

public class OneSignalInit : MonoBehaviour 
{
	static OneSignal.NotificationOpened ts;
	/// <summary>
	/// Reset for each opened notification and set by the blocker's Cancel callback, so a reply
	/// arriving after cancellation is dropped.
	/// </summary>
	static bool cancel = false;
	// Use this for initialization
	void Start()  
	{

		// With InFocusDisplaying set to None, a notification received while the app is in focus
		// shows no alert.
		OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER")
		   .InFocusDisplaying( OneSignal.OSInFocusDisplayOption.None)
		   .HandleNotificationOpened(HandleNotificationOpened)
		   .EndInit();
	}  

	private static void HandleNotificationOpened(OSNotificationOpenedResult result)
	{
		OSNotificationPayload payload = result.notification.payload;
		Dictionary<string, object> data = payload.additionalData;
		cancel = false;
		// A missing "Id" key throws KeyNotFoundException, and a string not in GUID format throws
		// FormatException.
		Guid gameid=new Guid((string)data["Id"]);
	  if(gameid==Guid.Empty){
		  if(!IntroManager.Instance.acceptcontinue){
				Debug.Log("OneSignal SkipAll");
			  IntroManager.Instance.SkipAll();
		  }else{
            if (GameHolder.Instance.CurrentGameGuid == Guid.Empty)
            {
                Debug.Log("OneSignal RunningClicked");
                MenuScreenManager.Instance.RunningClicked();
            }else
            {
                Debug.Log("OneSignal RequestBacktoMenu");
                MessageManager.Instance.RequestBackToMenu(true);

            }
	  }
	  }else{
		  if(!IntroManager.Instance.acceptcontinue){
				Debug.Log("OneSignal SkipAll and load game");
				IntroManager.Instance.SkipAll();
				// Assigned as a callback rather than run here. It opens the play screen, fetches
				// the game, caches the reply under its GUID and then reloads it.
				IntroManager.Instance.AfterStartAction=()=>{
					MenuScreenManager.Instance.PlayClicked();
			LoadingBlockerManager.Instance.ShowBlock(I2.Loc.ScriptLocalization.Get("Loading"),I2.Loc.ScriptLocalization.Get("Cancel"),()=>{cancel=true;LoadingBlockerManager.Instance.HideBlock();},0,false);
            MessageManager.GameHub.Game(new ddNet.BaseLogic.ddNetMessaging.Signals.Games.GameSignal() { GameId = gameid}).Done((reply=>
            {
				// Ignores the reply once the user has pressed Cancel.
				if(cancel)return;
				LoadingBlockerManager.Instance.ShowBlock(I2.Loc.ScriptLocalization.Get("Loading"));
                GameHolder.Instance.Games[gameid] = new GameData<ddNet.Logic.ABV.Model.Game, ddNet.Logic.ABV.Model.Player, ddNet.Logic.ABV.Model.Statistics>();
                GameHolder.Instance.Games[gameid].Data = reply.Game;
				 LoadingBlockerManager.Instance.ShowBlock(I2.Loc.ScriptLocalization.Get("Loading"));
                MenuScreenManager.Instance.ReloadGame(GameHolder.Instance.Games[gameid].Data);
            }));
		};
		  }else if(GameHolder.Instance.CurrentGameGuid != gameid){
				Debug.Log("OneSignal load game");
				  			MessageManager.Instance.RequestChangeGame(gameid);
			  
		  }
	  }
	}
}
