using System;
using System.Collections.Concurrent;
using Assets._DDNetSharedScripts.Analytics;
using Assets._DDNetSharedScripts.CardsCore;
using Assets._DDNetSharedScripts.CardsCore.SpecialityTypes;
using Assets._DDNetSharedScripts.MessageManagerNamespace;
using Assets._DDNetSharedScripts.Models;
using Assets.Scripts.Bridges;
using Assets.Scripts.Commands;
using Assets.Scripts.Controllers;
using Assets.Scripts.GameScreen;
using Assets.Scripts.GameScreen.Controllers;
using Assets.Scripts.GameScreen.Controllers.PlayerController;
using Assets.Scripts.GameScreen.Dialogues;
using Assets.Scripts.LocalPlayer;
using Assets.Scripts.Matching;
using Assets.Scripts.Visual.Competition;
using Promises;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.Mechanics.ELO_Rating;
using ddNet.Logic.Base.Bases;
using ddNet.Logic.Base.ddNetMessaging;
using UnityEngine;
using Assets._DDNetSharedScripts;
using Assets._DDNetSharedScripts.CardsCore.SpecialEffectData;
using Assets._DDNetSharedScripts.DataClasses.Server;
using Assets._DDNetSharedScripts.Enums;
using Assets._DDNetSharedScripts.Interfaces;
using Assets._DDNetSharedScripts.Resource;
using ddNet.Logic.WebApi.Models;
using LPAction = ddNet.Logic.Base.Bases.LPAction;

namespace Assets.Scripts.Commands.DisplayCommands
{
	/// <summary>
	/// Subclasses supply the game-specific parts of reloading a game in progress: turning reload
	/// messages into actions, rebuilding the game from extra data, starting it, AI setup and the
	/// display of either the live game or its end.
	/// </summary>
	public abstract class DisplayReloadGameV2CommandBase<TGame, TPlayer, TStatistics> : ICommand  where TGame: IBaseGame<TGame, TPlayer, TStatistics> where TPlayer : IBasePlayer<TPlayer, TStatistics> where TStatistics : IGameStatistics
	{
		protected TGame game;
		protected bool isLocal;
		/// <summary>
		/// Not set here; subclasses have to assign it before use.
		/// </summary>
		protected ReloadMessageManagerBase<TGame> ReloadMessageManager;

		private DateTime nextturnduetime;

		public DisplayReloadGameV2CommandBase(TGame game, bool isLocal)
		{
			this.game = game;
			this.isLocal = isLocal;
		}

		public string MessageAsString()
		{
			return String.Empty;
		}

		protected abstract void HandleReloadMessageManagerMessage(ddNetMessageBase action);

		protected abstract TGame CreateGameFromAddtionalData(TGame game);

		protected abstract void StartGame(TGame game);

		protected abstract void AdditonalSetup();

		protected abstract void InitAI(int index);

		protected abstract void DisplayReloadedGame();

		protected abstract void DisplayEndGame();
	}
}
