/*
 * Shows a choice of resource buttons to the player who is acting. Init first removes the earlier
 * buttons through Clear and hides the end-turn control. It then switches the screen into the
 * StallUpgrade interaction. Last, it spawns one button for each of Stone, Wood and Reed that the
 * caller asked for.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using System.Collections.Generic;
using UnityEngine;

public class RessourceChoiceManager : zfMonoBehaviourSingleton<RessourceChoiceManager>
{
    [HideInInspector]
    public Player PlacingPlayer;
    [SerializeField]
    private GameObject StoneButtonPrefab;
    [SerializeField]
    private GameObject WoodButtonPrefab;
    [SerializeField]
    private GameObject ReedButtonPrefab;

    /// <summary>
    /// Despawns every child except those whose name contains "AP". Children are gathered into a
    /// list first so the transform's child collection is not changed while it is being enumerated.
    /// </summary>
    public void Clear()
    {
        List<GameObject> todel = new List<GameObject>();

        foreach (Transform child in transform)
        {
            if (!child.name.Contains("AP"))
            {
                todel.Add(child.gameObject);
            }
        }

        foreach (var delGo in todel)
        {
            TrashMan.despawn(delGo);
        }
    }

    /// <summary>
    /// Buttons are always added in the order Stone, Wood, Reed, whatever the list order. Contains
    /// is used, so a type listed twice still gets only one button, and an empty list leaves the
    /// panel empty.
    /// </summary>
    public void Init(Player player, List<RessourceType> ressourceTypes)
    {
        Clear();
        MainGameScreenManager._.HideEndTurn();
        MainGameScreenManager.Instance.InteractionType = InteractionType.StallUpgrade;
        PlacingPlayer = player;

        if (ressourceTypes.Contains(RessourceType.Stone))
        {
            GameObject go = TrashMan.spawn(StoneButtonPrefab, new Vector3(), new Quaternion());

            go.transform.localScale = new Vector3(1f, 1f, 1f);
            // Passing false keeps the local values set above instead of adjusting them to preserve
            // the world transform.
            go.transform.SetParent(transform, false);
            go.transform.localPosition = new Vector3();
            // The spawned button carries the id of the player it acts for.
            go.GetComponent<RessourceButton>().PlayerId = PlacingPlayer.Id;
        }

        if (ressourceTypes.Contains(RessourceType.Wood))
        {
            GameObject go = TrashMan.spawn(WoodButtonPrefab, new Vector3(), new Quaternion());

            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.SetParent(transform, false);
            go.transform.localPosition = new Vector3();
            go.GetComponent<RessourceButton>().PlayerId = PlacingPlayer.Id;
        }

        if (ressourceTypes.Contains(RessourceType.Reed))
        {
            GameObject go = TrashMan.spawn(ReedButtonPrefab, new Vector3(), new Quaternion());

            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.SetParent(transform, false);
            go.transform.localPosition = new Vector3();
            go.GetComponent<RessourceButton>().PlayerId = PlacingPlayer.Id;
        }
    }
}
