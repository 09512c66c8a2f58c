/*
 * Provides the AI holder with an ABVTemplateAI built from the Templates strings, built once until
 * initialization is reset.
 */
using Assets.Scripts.AIBehaveRuntime;
using ddNet.Logic.ABV.AI;
using ddNet.Logic.ABV.Model;

using UnityEngine;
using IabvAI = ddNet.Logic.ABV.AI.IabvAI;

public class TemplateAIObject : MonoBehaviour, IAIObject<IabvAI, Game>
{
    private bool initialized;
    /// <summary>
    /// When true, the AI gets only Templates[textindex], which must then be a valid index;
    /// otherwise it gets the whole array.
    /// </summary>
    public bool testtemplates;
    public int textindex;
    public string[] Templates;
    public IabvAI AI { get; private set; }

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

        if (testtemplates)
        {
            AI = new ABVTemplateAI(new[] { Templates[textindex] });
        }
        else
        {
            AI = new ABVTemplateAI(Templates);
        }
    }

    public void ResetInitialization()
    {
        initialized = false;
    }
}
