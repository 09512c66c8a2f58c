/*
 * Holds the state shared by a second form of the reload display command, namely the game, whether
 * it is local and a reload message manager. It declares the steps that subclasses fill in,
 * including Execute itself.
 */
using System;
using System.Collections.Concurrent;
using Assets._DDNetSharedScripts.Analytics;
using Assets.Scripts.Bridges;
using Assets.Scripts.Commands;
using Assets.Scripts.Controllers;
using Assets.Scripts.GameScreen;
using Promises;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.Mechanics.ELO_Rating;
using ddNet.Logic.Base.ddNetMessaging;
using UnityEngine;
using Assets._DDNetSharedScripts;

namespace Assets.Scripts.Commands.DisplayCommands
{
	public abstract class DisplayReloadGameV2CommandBase<TGame, TPlayer, TStatistics> : ICommand  where TGame: IBaseGame<TGame, TPlayer, TStatistics> where TPlayer : IBasePlayer<TPlayer, TStatistics> where TStatistics : IGameStatistics
	{
		protected TGame game;
		protected bool isLocal;
		protected ReloadMessageManagerBase<TGame> ReloadMessageManager;

		private DateTime nextturnduetime;

		/// <summary>
		/// Only game and isLocal are set here; ReloadMessageManager stays null until a subclass
		/// assigns it.
		/// </summary>
		public DisplayReloadGameV2CommandBase(TGame game, bool isLocal)
		{
			this.game = game;
			this.isLocal = isLocal;
		}

		public string MessageAsString()
		{
			return String.Empty;
		}

		public abstract Promise<Exception> Execute();

		protected abstract void HandleReloadMessageManagerMessage(ddNetMessageBase action);

		protected abstract TGame CreateGameFromAddtionalData(TGame game);

		protected abstract void StartGame(TGame game);

		protected abstract void AdditonalSetup();

		protected abstract void InitAI(int index);

		protected abstract void DisplayReloadedGame();

		protected abstract void DisplayEndGame();
	}
}
