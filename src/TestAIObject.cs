/*
 * Provides an ABVTestAI to the AI holder; Init builds it on the first call only, and forceinit or
 * ResetInitialization lets the next call build a fresh one.
 */
using Assets.Scripts.AIBehaveRuntime;
using ddNet.Logic.ABV.AI;
using ddNet.Logic.ABV.Model;

using UnityEngine;

using IabvAI = ddNet.Logic.ABV.AI.IabvAI;

public class TestAIObject : MonoBehaviour, IAIObject<IabvAI, Game>
{
    private bool initialized;

    public IabvAI AI
    {
        get;
        private set;
    }

    public void Init(int playernumber, Game game, bool forceinit)
    {
        if (forceinit)
            ResetInitialization();
        Init(playernumber);
    }

    public void Init(int playernumber)
    {
        if (initialized)
            return;
        initialized = true;

        AI = new ABVTestAI();
    }

    public void ResetInitialization()
    {
        initialized = false;
    }
}
