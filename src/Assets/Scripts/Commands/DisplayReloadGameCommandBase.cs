using System;
using System.Collections.Generic;
using Assets._DDNetSharedScripts.Analytics;
using Assets._DDNetSharedScripts.Models;
using Assets.Scripts.Bridges;
using Assets.Scripts.Controllers;
using Assets.Scripts.GameScreen;
using Assets.Scripts.GameScreen.Controllers;
using Assets.Scripts.GameScreen.Controllers.PlayerController;
using Assets.Scripts.GameScreen.Dialogues;
using Assets.Scripts.LocalPlayer;
using Assets.Scripts.Matching;
using Promises;
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.Base.Bases;
using ddNet.Logic.Base.ddNetMessaging;
using UnityEngine;
using Assets._DDNetSharedScripts;
using Assets._DDNetSharedScripts.CardsCore.SpecialEffectData;
using Assets._DDNetSharedScripts.Enums;
using Assets._DDNetSharedScripts.Resource;
using Assets.Scripts.Visual;
using ddNet.BaseLogic.Mechanics.ELO_Rating;

namespace Assets.Scripts.Commands
{
    public abstract class DisplayReloadGameCommandBase<TGame, TPlayer, TStatistics> : ICommand  where TGame: IBaseGame<TGame, TPlayer, TStatistics> where TPlayer : IBasePlayer<TPlayer, TStatistics> where TStatistics : IGameStatistics
    {
        protected TGame game;
        protected bool isLocal;

        public DisplayReloadGameCommandBase(TGame game, bool isLocal)
        {
            this.game = game;
            this.isLocal = isLocal;
        }

        public string MessageAsString()
        {
            return String.Empty;
        }

        /// <summary>
        /// Replays messages from index onward, the first at once and each later one 0.6 s after the
        /// previous, then calls oncomplete. With n messages the last plays about 0.6·(n−1) s after
        /// the start; an empty list calls oncomplete straight away.
        /// </summary>
        public void DoReplay(int index, List<ddNetMessageBase> messages, System.Action oncomplete)
        {
            // The check uses equality, so starting past the end never ends and indexes out of
            // range.
            if (index == messages.Count)
            {
                oncomplete.Invoke();
            }
            else if (index == 0)
            {
                LPManager.Instance.HandleMessage(messages[index], true);
                this.DoReplay(++index, messages, oncomplete);
            }
            else
            {
                Run.After(0.6f, () =>
                                {
                                    LPManager.Instance.HandleMessage(messages[index], true);
                                    // The increment happens before the recursive call, so the next
                                    // step gets the following index.
                                    this.DoReplay(++index, messages, oncomplete);
                                });
            }
        }

        protected abstract void AdditonalSetup();

        protected abstract void DisplayReloadedGame();

        protected abstract bool SetToPreviousState();

        protected abstract bool CheckIfReloading();
    }
}
