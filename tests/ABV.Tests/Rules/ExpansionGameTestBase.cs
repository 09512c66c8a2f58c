using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Xunit;

namespace ABV.Tests.Rules
{
    /// <summary>
    /// A started game with the expansion's buildings, player one to move. Player one's farm: four
    /// columns of fields 0-2, 3-5, 6-8, 9-11 (bottom to top); the dwelling stands on field 3.
    /// </summary>
    public abstract class ExpansionGameTestBase
    {
        protected const int Dwelling = 3;

        protected readonly RecordingMessageManager mm = new RecordingMessageManager();
        protected readonly Guid p1 = Guid.NewGuid();
        protected readonly Guid p2 = Guid.NewGuid();
        protected readonly Game game;

        protected ExpansionGameTestBase(int workers = 3)
        {
            var seats = new List<PlayerIdNamePic>
            {
                new PlayerIdNamePic { Id = p1, Name = "One" },
                new PlayerIdNamePic { Id = p2, Name = "Two" }
            };
            game = GameLogicController.CreateNewGame(GameType.Local, seats, Guid.NewGuid(), 30, 4, 4, 10, 8, workers,
                BuildingController.GetExpansion1Buildings());
            new GameLogicController().StartGame(game, mm);
        }

        protected Player One => game.Players[p1];

        protected ddNet.Logic.ABV.Model.Farm Farm => One.Farm;

        protected void Give(int wood = 0, int stone = 0, int reed = 0)
        {
            var pool = Farm.RessourcePool.Ressources;
            pool[RessourceType.Wood] += wood;
            pool[RessourceType.Stone] += stone;
            pool[RessourceType.Reed] += reed;
        }

        protected int Held(RessourceType ressource) => Farm.RessourcePool.Ressources[ressource];

        protected ReplyType Prompt => game.PlayerRoundDescriptions[p1].ReplyType;

        protected object[] Last(string callback) => mm.ArgsOf(callback).Last();

        /// <summary>
        /// Player one builds a special building on the first special-building field.
        /// </summary>
        protected void Build(BuildingType type, int fieldId)
        {
            Give(5, 5, 5);
            GameLogicController.PlaceWorker(game, ActionFieldType.Fortress, p1, mm);
            GameLogicController.CompleteActionChooseBuilding(game, p1, type, mm);
            GameLogicController.CompleteActionPlaceObjects(game, p1, new List<int> { fieldId }, mm);
            Assert.Contains(type, Farm.Buildings.Keys);
        }

        /// <summary>
        /// Asserts that the answer changed nothing (same record, same callbacks) and the prompt
        /// stayed open.
        /// </summary>
        protected void Refused(Action answer)
        {
            var prompt = game.PlayerRoundDescriptions[p1].ActionToComplete;
            var calls = mm.Calls.Count;
            var moves = game.TurnSteps.Last().Actions.Count;
            answer();
            Assert.Equal(calls, mm.Calls.Count);
            Assert.Equal(moves, game.TurnSteps.Last().Actions.Count);
            Assert.Same(prompt, game.PlayerRoundDescriptions[p1].ActionToComplete);
        }
    }
}
