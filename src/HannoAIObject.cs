/*
 * Provides an ABVHannoAI to the AI holder; Init builds it only on the first call, and later calls
 * keep it until ResetInitialization or forceinit clears the flag.
 */
using Assets.Scripts.AIBehaveRuntime;
using ddNet.Logic.ABV.AI;
using ddNet.Logic.ABV.Model;

using UnityEngine;

using IabvAI = ddNet.Logic.ABV.AI.IabvAI;

public class HannoAIObject : MonoBehaviour, IAIObject<IabvAI, Game>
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

        AI = new ABVHannoAI();
    }

    public void ResetInitialization()
    {
        initialized = false;
    }
}
