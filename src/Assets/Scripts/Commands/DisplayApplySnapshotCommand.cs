using System;
using System.Collections.Generic;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Messages.Messages;
using ddNet.Logic.ABV.Model;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Overwrites both players' animal state with the contents of an animal snapshot message, then
    /// redraws the HUD. For each player, in order, it replaces the placed-animal and total-animal
    /// counts, rebuilds the farm fields from the message's field strings, and recalculates animal
    /// capacity. The command resolves only when the HUD update's promise completes.
    /// </summary>
    public class DisplayApplySnapshotCommand: ICommand
    {
        private AnimalSnapshotMessage snapshotMessage;

        public DisplayApplySnapshotCommand(AnimalSnapshotMessage snapshotMessage)
        {
            this.snapshotMessage = snapshotMessage;
        }
        public string MessageAsString()
        {
            return string.Empty;
        }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();

            try
            {
                var game = GameHolder._.GetCurrentGameData().Data;
                var player1 = game.Players[game.PlayerOneID];
                var farmP1 = player1.Farm;
                // New dictionaries are built, so the farm does not share the message's dictionary
                // objects.
                farmP1.PlacedAnimals = new Dictionary<AnimalType, int>(snapshotMessage.P1PlacedAnimals);
                farmP1.RessourcePool.Animals = new Dictionary<AnimalType, int>(snapshotMessage.P1AllAnimals);
                // The fields are updated before the capacity recalculation below, which works from
                // the farm as it now stands.
                snapshotMessage.UpdateFarmFieldsFromString(farmP1.FarmFields, snapshotMessage.P1FieldInfos);

                // This runs only after the placed animals, the pool and the fields have all been
                // replaced for this player.
                FarmController.RecalculateAnimalCapacity(farmP1, game, true);

                // Player two goes through the same steps as player one; only these two ids are
                // written.
                var player2 = game.Players[game.PlayerTwoID];
                var farmP2 = player2.Farm;
                farmP2.PlacedAnimals = new Dictionary<AnimalType, int>(snapshotMessage.P2PlacedAnimals);
                farmP2.RessourcePool.Animals = new Dictionary<AnimalType, int>(snapshotMessage.P2AllAnimals);
                snapshotMessage.UpdateFarmFieldsFromString(farmP2.FarmFields, snapshotMessage.P2FieldInfos);
                FarmController.RecalculateAnimalCapacity(farmP2, game, true);

                // UpdateHUDInfos is called with true; an exception thrown after this point, inside
                // the callback, is not caught by the catch below.
                MainGameScreenManager._.UpdateHUDInfos(true)
                    .Done(() =>
                    {
                        def.Resolve();
                    });
            }
            catch (Exception e)
            {
                def.Reject(e);
            }

            return def.Promise();
        }
    }
}
