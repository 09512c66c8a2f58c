/*
 * Sets up placement for the Wohnhuette upgrade. It clears earlier tokens and switches to the
 * WohnhuetteUpgrade interaction. It then spawns the Fachwerkhaus token under this transform for
 * the player to drag.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using UnityEngine;
using ddNet.Logic.ABV.Controllers;
using System;
using System.Collections.Generic;

public class WohnhuetteUpgradePlacementManager : zfMonoBehaviourSingleton<WohnhuetteUpgradePlacementManager>
{
    [HideInInspector]
    public Player PlacingPlayer;

    public void Clear()
    {
        List<GameObject> todel = new List<GameObject>();

        foreach (Transform child in transform)
        {
            // Children whose name contains "AP" are kept; every other child is despawned.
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

    public void Init(Player player, BuildingType buildingType)
    {
        Clear();

        MainGameScreenManager.Instance.InteractionType = InteractionType.WohnhuetteUpgrade;
        PlacingPlayer = player;


        GameObject prefab = null;

        switch (buildingType)
        {
            case BuildingType.Wohnhuette:
                prefab = zfMonoBehaviourSingleton<PrefabHolder>.Instance.FachwerkhausHUD;
                break;
        }


        GameObject go = TrashMan.spawn(prefab, new Vector3(), new Quaternion());
        // The prefab's name is copied onto the spawned object. Unlike the stall manager, its local
        // position is not reset here.
        go.name = prefab.name;
        go.transform.localScale = new Vector3(1f, 1f, 1f);
        go.transform.SetParent(transform, false);
    }  
}
