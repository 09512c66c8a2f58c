/*
 * Fills and animates the scrolling window that lists the special buildings. Show first clears the
 * earlier entries. It spawns one big HUD entry for every building type except the three excluded
 * ones. Each entry gets its tint and interactability from two checks: whether the caller lists the
 * type as available, and whether every build precondition passes for the player. Each entry's
 * SpecialBuildingChoiceButton receives the player id and the skip-worker flag. Hide plays the exit
 * transition, and ExitClicked closes the window only in its view-only mode.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Preconditions;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpecialBuildingChooserManager : zfMonoBehaviourSingleton<SpecialBuildingChooserManager>
{
    /// <summary>
    /// Fetched lazily in both Show and Hide, so either can be called first.
    /// </summary>
    private zfUGUITweener tweener;

    public ScrollRect ScrollRect;
    public Transform Content;

    /// <summary>
    /// Remembers the mode of the last Show for ExitClicked.
    /// </summary>
    private bool interactable;

    /// <summary>
    /// Unlike the other managers' Clear, this removes every child of Content, with no name filter.
    /// </summary>
    public void Clear()
    {
        List<GameObject> todel = new List<GameObject>();

        foreach (Transform child in Content)
        {
            todel.Add(child.gameObject);
        }

        foreach (var delGo in todel)
        {
            TrashMan.despawn(delGo);
        }
    }

    public void Show(bool interactable, List<BuildingType> availableBuildingTypes, List<BuildingType> allBuildingTypes, Guid playerid, bool skipworkerplacement = false)
    {
        this.interactable = interactable;

        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("WindowPopup");

        // Copied so the caller's list is not changed. Remove drops only the first occurrence of
        // each excluded type.
        List<BuildingType> buildingsToShow = new List<BuildingType>(allBuildingTypes);
        buildingsToShow.Remove(BuildingType.Wohnhuette);
        buildingsToShow.Remove(BuildingType.Stallung);
        buildingsToShow.Remove(BuildingType.Stall);

        if (tweener == null)
        {
            tweener = GetComponent<zfUGUITweener>();
        }

        Clear();

        if (interactable)
        {
            MainGameScreenManager.Instance.InteractionType = InteractionType.SpecialBuilding;
        }

        for (int i = 0; i < buildingsToShow.Count; i++)
        {
            BuildingType type = buildingsToShow[i];

            GameObject prefab = null;
            prefab = zfMonoBehaviourSingleton<PrefabHolder>.Instance.GetBuildingBigHUD(type);

            GameObject go = TrashMan.spawn(prefab, new Vector3(), new Quaternion());


            // Assumes every big HUD prefab has at least two children. The last child (p2) stands
            // for player one and the one before it (p1) for player two. Both start hidden.
            Transform p2 = go.transform.GetChild(go.transform.childCount - 1);
            Transform p1 = go.transform.GetChild(go.transform.childCount - 2);
            p1.gameObject.SetActive(false);
            p2.gameObject.SetActive(false);

            // SetParent is called without worldPositionStays false, so scale and position are
            // reset to identity just after.
            go.transform.SetParent(this.Content);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = new Vector3();

            Game currentgamedata = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
            bool canbuild = true;
            // Every precondition is evaluated, with no early exit. Any single failure marks the
            // building as not buildable.
            foreach (IPrecondition pre in currentgamedata.AllBuildings[type].BuildAction.Preconditions)
            {
                if (!PreconditionController.EvaluatePrecondition(pre, currentgamedata, currentgamedata.Players[playerid], true))
                {
                    canbuild = false;
                }
            }

            var button = go.GetComponent<Button>();
            if (availableBuildingTypes.Contains(type) && canbuild)
            {
                // For an available, buildable entry the disabled tint is fully transparent. In the
                // view-only mode it then keeps its look even though the button is disabled.
                button.colors = new ColorBlock()
                {
                    colorMultiplier = button.colors.colorMultiplier,
                    disabledColor = new Color(0, 0, 0, 0),
                    fadeDuration = button.colors.fadeDuration,
                    highlightedColor = button.colors.highlightedColor,
                    normalColor = button.colors.normalColor,
                    pressedColor = button.colors.pressedColor
                };
            }
            else
            {
                // For an unavailable entry, a disabled button is dimmed to 50% grey at 0.6 alpha.
                // Markers show which players already own the building on their farm.
                button.colors = new ColorBlock()
                {
                    colorMultiplier = button.colors.colorMultiplier,
                    disabledColor = new Color(0.5f, 0.5f, 0.5f, 0.6f),
                    fadeDuration = button.colors.fadeDuration,
                    highlightedColor = button.colors.highlightedColor,
                    normalColor = button.colors.normalColor,
                    pressedColor = button.colors.pressedColor
                };
                p2.gameObject.SetActive(currentgamedata.Players[currentgamedata.PlayerOneID].Farm.Buildings.ContainsKey(type));
                p1.gameObject.SetActive(currentgamedata.Players[currentgamedata.PlayerTwoID].Farm.Buildings.ContainsKey(type));
            }
            // Example: with interactable false, every button is disabled, even for an available
            // building.
            button.interactable = interactable && availableBuildingTypes.Contains(type) && canbuild;

            SpecialBuildingChoiceButton script = go.GetComponent<SpecialBuildingChoiceButton>();
            script.PlayerId = playerid;
            script.SkipWorkerPlacement = skipworkerplacement;
        }

        // Resets the list to the top after 0.1 seconds; 1 is the top of a ScrollRect's vertical
        // normalized position.
        Run.After(0.1f, () =>
        {
            ScrollRect.verticalNormalizedPosition = 1;
        });

        tweener.StartTransition("Enter");
    }

    public void Hide()
    {
        if (tweener == null)
        {
            tweener = GetComponent<zfUGUITweener>();
        }

        // Closing the window at tutorial step 14 moves the tutorial forward.
        if (MainGameScreenManager._.InTutorial && MainGameScreenManager._.TutorialStep == 14)
        {
            MainGameScreenManager._.AdvanceTutorial();
        }

        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("WindowExit");
        tweener.StartTransition("Exit");
    }

    /// <summary>
    /// In interactive mode the window cannot be dismissed here. It closes only when a building
    /// button calls Hide.
    /// </summary>
    public void ExitClicked()
    {
        if (!interactable)
        {
            Hide();
        }
    }
}
