/*
 * Spawns one choice button per available animal type as children of this object, tags each with
 * the choosing player, and despawns them again. Init always clears first, so repeated calls do not
 * stack buttons. It also switches the screen into the StallUpgrade interaction mode.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimalChoiceManager : zfMonoBehaviourSingleton<AnimalChoiceManager>
{
    [SerializeField]
    private GameObject PigPrefab;

    [SerializeField]
    private GameObject SheepPrefab;

    [SerializeField]
    private GameObject CowPrefab;

    [SerializeField]
    private GameObject HorsePrefab;

    public void Clear()
    {
        // Children are gathered first and despawned afterwards, so despawning cannot alter the
        // child list while the loop is still walking it.
        List<GameObject> toClear = new List<GameObject>();
        foreach (Transform child in transform)
        {
            // Children whose name contains "AP" are kept; every other child is despawned.
            if (!child.name.Contains("AP"))
            {
                toClear.Add(child.gameObject);
            }
        }

        foreach (GameObject gameObject in toClear)
        {
            TrashMan.despawn(gameObject);
        }
    }


    public void Init(Guid playerid, List<AnimalType> availableTypes)
    {
        Clear();
        // The mode is set even when the list is empty; in that case Init only clears and changes
        // the mode.
        MainGameScreenManager.Instance.InteractionType = InteractionType.StallUpgrade;

        // Each type is checked on its own, so a type listed twice still gets a single button;
        // buttons are added in the order pig, horse, sheep, cow.
        if (availableTypes.Contains(AnimalType.Pig))
        {
            var newPig = TrashMan.spawn(PigPrefab);
            newPig.GetComponent<AnimalButton>().PlayerId = playerid;
            // The scale is set before parenting with worldPositionStays false, so the unit scale
            // is kept as local scale. The position is then zeroed, placing the button at this
            // object's origin.
            newPig.transform.localScale = new Vector3(1f, 1f, 1f);
            newPig.transform.SetParent(this.transform, false);
            newPig.transform.localPosition = new Vector3();
        }

        if (availableTypes.Contains(AnimalType.Horse))
        {
            var newHorse = TrashMan.spawn(HorsePrefab);
            newHorse.GetComponent<AnimalButton>().PlayerId = playerid;
            newHorse.transform.localScale = new Vector3(1f, 1f, 1f);
            newHorse.transform.SetParent(this.transform, false);
            newHorse.transform.localPosition = new Vector3();
        }

        if (availableTypes.Contains(AnimalType.Sheep))
        {
            var newSheep = TrashMan.spawn(SheepPrefab);
            newSheep.GetComponent<AnimalButton>().PlayerId = playerid;
            newSheep.transform.localScale = new Vector3(1f, 1f, 1f);
            newSheep.transform.SetParent(this.transform, false);
            newSheep.transform.localPosition = new Vector3();
        }

        if (availableTypes.Contains(AnimalType.Cow))
        {
            var newCow = TrashMan.spawn(CowPrefab);
            newCow.GetComponent<AnimalButton>().PlayerId = playerid;
            newCow.transform.localScale = new Vector3(1f, 1f, 1f);
            newCow.transform.SetParent(this.transform, false);
            newCow.transform.localPosition = new Vector3();
        }
    }
}
