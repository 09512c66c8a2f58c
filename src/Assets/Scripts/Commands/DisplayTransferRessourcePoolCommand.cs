/*
 * Animates a transfer of resources, animals and borders from an action field on the village view
 * to one player's HUD, then refreshes what the screen shows. Execute wraps the whole animation in
 * a closure and queues it with the transition manager under "ToVillage". The closure starts one
 * mover per non-zero entry, and all movers share a running index and a total. It then waits three
 * GUI movement durations, updates resources, animal colors and village info from the current game
 * data, and only after that resolves the returned promise.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using Promises;
using System;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    public class DisplayTransferRessourcePoolCommand : ICommand
    {
        /// <summary>
        /// Amounts to fly. Only its non-zero resources and animals, plus a positive border count,
        /// produce movers.
        /// </summary>
        RessourcePool transferedRessources;
        /// <summary>
        /// The field's resource transform is the start point of every vignette.
        /// </summary>
        ActionFieldType fromField;
        /// <summary>
        /// Picks both the HUD side that receives the vignettes and the player whose animal colors
        /// are refreshed.
        /// </summary>
        Guid toPlayer;

        public DisplayTransferRessourcePoolCommand(RessourcePool transferedRessources, ActionFieldType fromField, Guid toPlayer)
        {
            this.transferedRessources = transferedRessources;
            this.fromField = fromField;
            this.toPlayer = toPlayer;
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                Action action = () =>
                {
                    var ressourcesToMove = transferedRessources.GetNonZeroRessources();
                    var animaltomove = transferedRessources.GetNonZeroAnimals();
                    // moveIndexer and moveCount let the mover stagger the items. For example, two
                    // resources, one animal and 3 borders give moveCount 4: indices 0 and 1 go to
                    // the resources, 2 to the animal and 3 to the border vignette.
                    var moveCount = ressourcesToMove.Count + animaltomove.Count;

                    // Borders are one amount, so they add at most one mover whatever their count.
                    if (transferedRessources.Borders > 0)
                    {
                        moveCount++;
                    }

                    var moveIndexer = 0;

                    var origin = zfMonoBehaviourSingleton<DorfManager>.Instance.GetFieldRessourceTransform(fromField);

                    var playerhud = zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.GetPlayerSideInfo(toPlayer);

                    zfMonoBehaviourSingleton<SoundManager>.Instance.Play("EarnRessource");
                    foreach (var r in ressourcesToMove)
                    {
                        var vignette = zfMonoBehaviourSingleton<PrefabHolder>.Instance.GetRessourceVignette(r.Key);
                        var target = playerhud.GetRessourceTransform(r.Key);

                        zfMonoBehaviourSingleton<ResourceMover>.Instance.MoveToTarget(vignette, r.Value, origin, target, moveIndexer, moveCount, () =>
                        {
                        });

                        moveIndexer++;
                    }

                    foreach (var r in animaltomove)
                    {
                        var vignette = zfMonoBehaviourSingleton<PrefabHolder>.Instance.GetAnimalVignette(r.Key);
                        var target = playerhud.GetAnimalTransform(r.Key);

                        zfMonoBehaviourSingleton<ResourceMover>.Instance.MoveToTarget(vignette, r.Value, origin, target, moveIndexer, moveCount, () =>
                        {
                        });
                        moveIndexer++;
                    }

                    if (transferedRessources.Borders > 0)
                    {
                        var vignette = zfMonoBehaviourSingleton<PrefabHolder>.Instance.BorderVignette;
                        var target = playerhud.GetBorderTransform();

                        zfMonoBehaviourSingleton<ResourceMover>.Instance.MoveToTarget(vignette, transferedRessources.Borders, origin, target, moveIndexer, moveCount, () =>
                        {
                        });
                    }

                    // The refresh waits on this fixed timer of three movement durations rather
                    // than on the movers' completion callbacks, which do nothing.
                    Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 3, () =>
                    {
                        zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.UpdateRessources(true);

                        // The player is read from game data when the timer fires, so the animal
                        // recolor uses the data as it is at that moment.
                        Player to = GameHolder.Instance.GetCurrentGameData().Data.Players[toPlayer];
                        foreach (var c in animaltomove)
                        {
                            playerhud.UpdateSpecificAnimalColor(c.Key, to);
                        }

                        DorfManager.Instance.UpdateInfo(GameHolder.Instance.GetCurrentGameData().Data);
                        // Callers chained on the promise continue only after the HUD and village
                        // refresh above.
                        def.Resolve();
                    });
                };

                zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToVillage", action);
            }
            catch (Exception ex)
            {
                // This catch only sees exceptions thrown while the closure is built and queued.
                // Exceptions thrown later inside the closure or the timer do not reach Reject.
                def.Reject(ex);
            }
            return def.Promise();
        }
    }
}
