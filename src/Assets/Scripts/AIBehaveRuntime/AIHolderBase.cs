/*
 * Hands out the AI component for each player number, in one of two modes set by CreateAIInstances.
 * With it off, Start instantiates one child per prefab into AIs in prefab order, and a player's
 * object is that shared child, re-initialised on each selection. With it on, each player number
 * gets its own instantiated prefab, cached in AIInstances until ClearAIInstances despawns all
 * children. SelectedAIIndex maps player numbers to prefab indexes in both modes.
 */
using ddNet.BaseLogic.BaseModel;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.AIBehaveRuntime
{
    public class AIHolderBase<T, Q, G> : zfMonoBehaviourSingleton<AIHolderBase<T, Q, G>> where T : IAIObject<Q, G> where G : IBaseGameBase
    {
        public GameObject[] AIPrefabs;

        private List<T> AIs = new List<T>();

        /// <summary>
        /// One entry per player number, holding the prefab index that player uses; its length sets
        /// how many players InitAIs prepares.
        /// </summary>
        public int[] SelectedAIIndex = new int[]{4, 4};
     
        private Dictionary<int, T> AIInstances = new Dictionary<int, T>();

        public bool CreateAIInstances;

        public bool AlwaysAI;

        /// <summary>
        /// Works only in the shared mode, since only that mode fills AIs; returns the second
        /// prefab's object, initialised as player 0 with forceinit false.
        /// </summary>
        public T BaseAI(G game)
        {
            var ai = this.AIs[1];
            ai.Init(0, game, false);
            return ai;
        }

        /// <summary>
        /// In the shared mode the object is re-initialised on every call; in the instance mode Init
        /// runs only when the player has no cached instance yet.
        /// </summary>
        public T SelectedAI(int playernumber)
        {
            if (!this.CreateAIInstances)
            {
                this.InitAI(playernumber);
                return AIs[this.SelectedAIIndex[playernumber]];
            }
            else
            {
                if (!this.AIInstances.ContainsKey(playernumber))
                {
                    this.InitAI(playernumber);
                }
                return this.AIInstances[playernumber];
            }
        }

        public T SelectedAI(int playernumber, G game, bool forceinit)
        {
            if (!this.CreateAIInstances)
            {
                this.InitAI(playernumber, game, forceinit);
                return this.AIs[this.SelectedAIIndex[playernumber]];
            }
            else
            {
                if (!this.AIInstances.ContainsKey(playernumber))
                {
                    this.InitAI(playernumber, game, forceinit);
                }

                return this.AIInstances[playernumber];
            }
        }

        public void InitAI(int playernumber)
        {
            if (!this.CreateAIInstances)
            {
                this.AIs[this.SelectedAIIndex[playernumber]].Init(playernumber);
            }
            else
            {
                // Each call instantiates a new prefab and overwrites the cached entry for this
                // player; ClearAIInstances is what despawns the children.
                GameObject ai = Instantiate(this.AIPrefabs[this.SelectedAIIndex[playernumber]]);
                ai.transform.SetParent(this.transform);
                this.AIInstances[playernumber] = ai.GetComponent<T>();
                this.AIInstances[playernumber].Init(playernumber);
            }
        }

        public void InitAI(int playernumber, G game, bool forceinit)
        {
            if (!this.CreateAIInstances)
            {
                this.AIs[this.SelectedAIIndex[playernumber]].Init(playernumber, game, forceinit);
            }
            else
            {
                GameObject ai = Instantiate(this.AIPrefabs[this.SelectedAIIndex[playernumber]]);
                ai.transform.SetParent(this.transform);
                this.AIInstances[playernumber] = ai.GetComponent<T>();
                this.AIInstances[playernumber].Init(playernumber, game, forceinit);
            }
        }

        public void InitAIs(G game, bool forceinit)
        {
            int i = 0;
            // Calls InitAI once per SelectedAIIndex entry, passing the position as the player
            // number; with the default {4, 4}, players 0 and 1 are prepared.
            foreach (int selectedaiindex in this.SelectedAIIndex)
            {
                this.InitAI(i, game, forceinit);
                i++;
            }
        }

        public void Start()
        {
            if (!this.CreateAIInstances)
            {
                foreach (GameObject ai in this.AIPrefabs)
                {
                    GameObject aiInstance = Instantiate(ai);
                    aiInstance.transform.SetParent(this.transform);
                    this.AIs.Add(aiInstance.GetComponent<T>());
                }
            }
        }

        public void ClearAIInstances()
        {
            if(!CreateAIInstances)
                return;

            // The children are gathered first so despawning happens outside the enumeration of
            // this transform.
            List<GameObject> tmp = new List<GameObject>();
            foreach (Transform trans in transform)
            {
                tmp.Add(trans.gameObject);
            }
            foreach (GameObject gameObject in tmp)
            {
                TrashMan.despawn(gameObject);
            }
            // The next lookup makes a fresh instance instead of returning a despawned one.
            this.AIInstances.Clear();
        }
    }
}
