/*
 * Drives one farm field tile on the game screen. It lazily wires its images, child container and
 * click button, and switches between an active look with the drop handler on and an inactive look.
 * It keeps a list of spawned building objects in which names containing "futtertrog" count as
 * troughs and the first other entry counts as the main building. Animal widgets and drag HUDs are
 * rebuilt from the current Game data, found by Guid in player one's farm or else player two's.
 * Ghost previews from TestBuilding or TestFuttertrog are cleared by RemoveGhost, which AddBuilding
 * calls before placing the real building.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using UnityEngine;
using UnityEngine.UI;

public class FarmFieldGO : MonoBehaviour
{
    /// <summary>
    /// Key of this field in a player's Farm.FarmFields; FieldRow.SetIds assigns it, and every game
    /// data lookup in this class uses it.
    /// </summary>
    public int Guid;

    /// <summary>
    /// One AnimalAmount widget per animal type, created on demand by SetAnimals and emptied by
    /// DespawnAnimals; it stays null until Init runs.
    /// </summary>
    private Dictionary<AnimalType, AnimalAmount> animalAmounts;

    [SerializeField]
    private Transform animalAmountsTransform;

    public Image ActiveImage;
    public Image InactiveImage;

    /// <summary>
    /// Guards Init so the Button is added only once, since Activate and Deactivate both call Init.
    /// </summary>
    private bool initialized;

    /// <summary>
    /// Only one preview is tracked, so a second test call before RemoveGhost overwrites this
    /// reference.
    /// </summary>
    private GameObject ghost;
    /// <summary>
    /// HUD objects created by EnableStallTroughDragnDrop under animalAmountsTransform and despawned
    /// by DisableStallTroughDragnDrop.
    /// </summary>
    private GameObject futterdrag;
    private GameObject buildingdrag;

    /// <summary>
    /// AddBuilding replaces the first entry whose name lacks "futtertrog", so troughs pile up
    /// beside a single main building rather than replacing it.
    /// </summary>
    public List<GameObject> Buildings = new List<GameObject>();

    private void Init()
    {
        if (initialized)
            return;

        animalAmounts = new Dictionary<AnimalType, AnimalAmount>();

        initialized = true;
        // Child indices follow the tile's layout: child 0 holds the inactive image and child 2 is
        // the container for animal widgets and drag HUDs.
        ActiveImage = GetComponent<Image>();
        InactiveImage = transform.GetChild(0).GetComponent<Image>();
        animalAmountsTransform = transform.GetChild(2);

        // The Button is added at runtime, so clicks work only after the first Activate or
        // Deactivate.
        Button button = gameObject.AddComponent<Button>();
        button.onClick.AddListener(() =>
        {
            Clicked();
        });
    }

    private void Clicked()
    {
        GameObject building = null;
        foreach (GameObject go in Buildings)
        {
            // Troughs are skipped so a click shows info for the main building only; with only
            // troughs present, nothing is shown.
            if (!go.name.ToLower().Contains("futtertrog"))
            {
                building = go;
                break;
            }
        }
        if (building != null)
        {
            // Spawned copies carry the "(Clone)" suffix, so "Stall(Clone)" becomes "Stall"; the
            // remaining name must match a BuildingType member or Enum.Parse throws.
            string buildingtype = building.name.Replace("(Clone)", string.Empty);
            InfoScreen.Instance.ShowBuildingInfo((BuildingType)Enum.Parse(typeof(BuildingType),buildingtype));
        }
    }

    public void Activate()
    {
        Init();
        ActiveImage.enabled = true;
        // Some tiles have no inactive image child, and for those the null check skips hiding it.
        if(InactiveImage != null)
            InactiveImage.gameObject.SetActive(false);
        GetComponent<FarmFieldDropHandler>().enabled = true;
    }

    public void Deactivate()
    {
        Init();
        DespawnAnimals();
        DespawnBuildings();

        DisableStallTroughDragnDrop();

        // A tile without an inactive image cannot look inactive, so after its animals, buildings
        // and drag HUDs are cleared it is switched back to the active look.
        if(InactiveImage == null)
        {
            Activate();
            return;
        }

        ActiveImage.enabled = false;
        GetComponent<FarmFieldDropHandler>().enabled = false;
        InactiveImage.gameObject.SetActive(true);

        GetComponent<AnimalAnimator>().ClearAll();
    }

    public void AddBuilding(GameObject building, Guid playerId)
    {
        // Clears any preview and re-shows hidden buildings before the real one is placed.
        RemoveGhost(playerId);

        // The building goes right after the child named "Bushes" so it draws above it; with Bushes
        // at index 3 it gets index 4, and without Bushes it gets index 0, behind all other
        // children.
        int firstOtherChild = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            if(transform.GetChild(i).name == "Bushes")
            {
                firstOtherChild = i + 1;
                break;
            }
        }

        building.SetActive(true);
        building.transform.SetParent(transform, false);
        building.transform.localScale = new Vector3(1f, 1f, 1f);
        building.transform.localPosition = Vector3.zero;
        building.transform.SetSiblingIndex(firstOtherChild); 

        GameObject oldFirstBuilding = null;
        // A trough is added beside existing objects, while any other building replaces the first
        // non-trough entry, which is despawned and dropped from the list.
        if (!building.name.ToLower().Contains("futtertrog"))
        {
            foreach (GameObject go in Buildings)
            {
                if (!go.name.ToLower().Contains("futtertrog"))
                {
                    oldFirstBuilding = go;
                    break;
                }
            }
            TrashMan.despawn(oldFirstBuilding);
            Buildings.Remove(oldFirstBuilding);
        }

        Buildings.Add(building);
    }

    public void DespawnBuildings()
    {
        // Objects are despawned only when a TrashMan instance exists, but the list is cleared
        // either way.
        if (TrashMan.Instance != null)
        {
            foreach (GameObject go in Buildings)
            {
                TrashMan.despawn(go);
            }
        }
        Buildings.Clear();
    }

    public void DespawnAnimals()
    {
        if (TrashMan.Instance != null)
        {
            foreach (KeyValuePair<ddNet.Logic.ABV.Model.AnimalType, AnimalAmount> pair in animalAmounts)
            {
                Destroy(pair.Value.gameObject);
            } 
        }
        animalAmounts.Clear();
    }

    public void UpdateAnimals()
    {
        // Widgets are rebuilt from scratch on each call, so types no longer in the capacities
        // leave no widget behind.
        DespawnAnimals();

        if (!ActiveImage.enabled)
            return;

        Game game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;

        FarmField farmfield;
        // A Guid not found in player one's farm is assumed to be player two's; if neither has it,
        // the dictionary indexer throws.
        if (game.Players[game.PlayerOneID].Farm.FarmFields.ContainsKey(Guid))
        {
            farmfield = game.Players[game.PlayerOneID].Farm.FarmFields[Guid];
        }
        else
        {
            farmfield = game.Players[game.PlayerTwoID].Farm.FarmFields[Guid];
        }

        // One widget per type in AnimalCapacities; a type with capacity 5 and none present gets
        // SetContent(0, 5).
        foreach(KeyValuePair<AnimalType, int> pair in farmfield.AnimalCapacities)
        {            
            int animalAmount = 0;
            if (farmfield.CurrentAnimalsPresent.ContainsKey(pair.Key))
            {
                animalAmount = farmfield.CurrentAnimalsPresent[pair.Key];
            }
            SetAnimals(pair.Key, animalAmount, pair.Value);
        }

        GetComponent<AnimalAnimator>().UpdateAnimalCounts(farmfield.CurrentAnimalsPresent);
    }

    public void EnableStallTroughDragnDrop()
    {
        // Animal widgets are cleared because the drag HUDs take their place in the same container.
        DespawnAnimals();

        if (!ActiveImage.enabled)
            return;

        Game game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;

        FarmField farmfield;
        if (game.Players[game.PlayerOneID].Farm.FarmFields.ContainsKey(Guid))
        {
            farmfield = game.Players[game.PlayerOneID].Farm.FarmFields[Guid];
        }
        else
        {
            farmfield = game.Players[game.PlayerTwoID].Farm.FarmFields[Guid];
        }

        if (farmfield.FutterTrog)
        {
            futterdrag = Instantiate(PrefabHolder.Instance.FuttertrogHUD);
            futterdrag.transform.SetParent(animalAmountsTransform);
            futterdrag.transform.localPosition = Vector3.zero;
            futterdrag.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        // Only these three building types get a draggable building HUD.
        if(farmfield.Building == BuildingType.Stall || farmfield.Building == BuildingType.Stallung || farmfield.Building == BuildingType.Liegestallung)
        {
            buildingdrag = Instantiate(PrefabHolder.Instance.GetBuildingHUD(farmfield.Building));
            buildingdrag.transform.SetParent(animalAmountsTransform);
            buildingdrag.transform.localPosition = Vector3.zero;
            buildingdrag.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Creates the widget for a type on first use, then sets its current and total counts.
    /// </summary>
    private void SetAnimals(AnimalType animalType, int currentamount, int totalamount)
    {
        if (!animalAmounts.ContainsKey(animalType))
        {
            GameObject go = Instantiate(PrefabHolder.Instance.AnimalAmount);
            go.transform.SetParent(animalAmountsTransform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            animalAmounts[animalType] = go.GetComponent<AnimalAmount>();
            go.GetComponent<AnimalAmount>().SetType(animalType);
        }
        animalAmounts[animalType].SetContent(currentamount, totalamount);
    }

    public void TestFuttertrog()
    {
        GameObject prefab = PrefabHolder.Instance.FutterTrogGhost;

        // Parenting with worldPositionStays false centres the ghost on the tile, and the prefab's
        // own scale is kept rather than forced to 1.
        ghost = TrashMan.spawn(prefab, Vector3.zero, new Quaternion()); 
        ghost.transform.SetParent(transform, false);
        ghost.transform.localScale = prefab.transform.localScale;
        ghost.transform.localPosition = Vector3.zero;
    }

    public void RemoveGhost(Guid playerid)
    {
        if (ghost != null)
            TrashMan.despawn(ghost);
        ghost = null;

        // Test borders are reset only in building mode, on the left play area when playerid is the
        // left player's Guid and on the right one otherwise.
        if (MainGameScreenManager.Instance.InteractionType == Assets.Scripts.GameScreen.InteractionType.Building)
        {
            Game game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
            int guid = GetComponent<FarmFieldGO>().Guid;
            FarmField farmfield = game.Players[playerid].Farm.FarmFields[guid];

            PlayerAreaManager playarea = MainGameScreenManager.Instance.LeftPlayArea;
            if (playerid != MainGameScreenManager.Instance.DirectionToGuid[BorderDirection.Left])
                playarea = MainGameScreenManager.Instance.RightPlayArea;

            playarea.GuidsToBordersGOs[farmfield.FarmFieldBorders[BorderDirection.Top]].RemoveTestBorder();
            playarea.GuidsToBordersGOs[farmfield.FarmFieldBorders[BorderDirection.Left]].RemoveTestBorder();
            playarea.GuidsToBordersGOs[farmfield.FarmFieldBorders[BorderDirection.Bottom]].RemoveTestBorder();
            playarea.GuidsToBordersGOs[farmfield.FarmFieldBorders[BorderDirection.Right]].RemoveTestBorder();
        }

        // Re-shows the buildings that TestBuilding hid.
        foreach (GameObject go in Buildings)
        {
            go.SetActive(true);
        }
    }

    public void TestBuilding(string buildingidentifier)
    {
        GameObject prefab = PrefabHolder.Instance.GetGhost(buildingidentifier);

        ghost = TrashMan.spawn(prefab, Vector3.zero, new Quaternion());
        ghost.transform.SetParent(transform, false);
        ghost.transform.localScale = prefab.transform.localScale;
        ghost.transform.localPosition = Vector3.zero;

        foreach (GameObject go in Buildings)
        {
            // Hides the main building so the ghost previews in its place, while troughs stay
            // visible.
            if (!go.name.ToLower().Contains("futtertrog"))
            {
                go.SetActive(false);
            }
        }
    }

    public void RemoveFutterTrog()
    {
        // Removes only the first trough found, both from the list and from the scene.
        GameObject trough = null;
        foreach (GameObject go in Buildings)
        {
            if (go.name.ToLower().Contains("futtertrog"))
            {
                trough = go;
                break;
            }
        }
        if(trough != null)
        {
            Buildings.Remove(trough);
            TrashMan.despawn(trough);
        }
    }

    public void RemoveBuilding(Guid playerid)
    {
        // Does nothing when no non-trough building exists; otherwise the building is removed and
        // the border visuals around the field are checked.
        GameObject oldFirstBuilding = null;
        foreach (GameObject go in Buildings)
        {
            if (!go.name.ToLower().Contains("futtertrog"))
            {
                oldFirstBuilding = go;
                break;
            }
        }
        if (oldFirstBuilding != null)
        {
            Buildings.Remove(oldFirstBuilding);
            TrashMan.despawn(oldFirstBuilding);

            Game game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
            FarmField farmfield = game.Players[playerid].Farm.FarmFields[Guid];


            PlayerAreaManager playarea = MainGameScreenManager.Instance.GuidToPlayAreas[playerid];

            // A border is removed only if it is not occupied and the field on its other side is
            // absent or EmptyFarm, so borders shared with a built neighbour stay; the same test
            // repeats for all four sides.
            FarmField otherfarmfield = game.Players[playerid].Farm.FarmFieldBorders[farmfield.FarmFieldBorders[BorderDirection.Top]].GetOtherFarmField(farmfield, game.Players[playerid].Farm.FarmFields);
            if (!game.Players[playerid].Farm.FarmFieldBorders[farmfield.FarmFieldBorders[BorderDirection.Top]].Occupied)
            {
                if (otherfarmfield == null || otherfarmfield.Building == BuildingType.EmptyFarm)
                {
                    playarea.GuidsToBordersGOs[farmfield.FarmFieldBorders[BorderDirection.Top]].RemoveBorder();
                }
            }

            otherfarmfield = game.Players[playerid].Farm.FarmFieldBorders[farmfield.FarmFieldBorders[BorderDirection.Left]].GetOtherFarmField(farmfield, game.Players[playerid].Farm.FarmFields);
            if (!game.Players[playerid].Farm.FarmFieldBorders[farmfield.FarmFieldBorders[BorderDirection.Left]].Occupied)
            {
                if (otherfarmfield == null || otherfarmfield.Building == BuildingType.EmptyFarm)
                {
                    playarea.GuidsToBordersGOs[farmfield.FarmFieldBorders[BorderDirection.Left]].RemoveBorder();
                }
            }

            otherfarmfield = game.Players[playerid].Farm.FarmFieldBorders[farmfield.FarmFieldBorders[BorderDirection.Bottom]].GetOtherFarmField(farmfield, game.Players[playerid].Farm.FarmFields);
            if (!game.Players[playerid].Farm.FarmFieldBorders[farmfield.FarmFieldBorders[BorderDirection.Bottom]].Occupied)
            {
                if (otherfarmfield == null || otherfarmfield.Building == BuildingType.EmptyFarm)
                {
                    playarea.GuidsToBordersGOs[farmfield.FarmFieldBorders[BorderDirection.Bottom]].RemoveBorder();
                }
            }

            otherfarmfield = game.Players[playerid].Farm.FarmFieldBorders[farmfield.FarmFieldBorders[BorderDirection.Right]].GetOtherFarmField(farmfield, game.Players[playerid].Farm.FarmFields);
            if (!game.Players[playerid].Farm.FarmFieldBorders[farmfield.FarmFieldBorders[BorderDirection.Right]].Occupied)
            {
                if (otherfarmfield == null || otherfarmfield.Building == BuildingType.EmptyFarm)
                {
                    playarea.GuidsToBordersGOs[farmfield.FarmFieldBorders[BorderDirection.Right]].RemoveBorder();
                }
            }
        }
    }

    public void DisableStallTroughDragnDrop()
    {
        // Despawns whichever drag HUDs EnableStallTroughDragnDrop created.
        if(futterdrag != null)
        {
            TrashMan.despawn(futterdrag);
        }

        if(buildingdrag != null)
        {
            TrashMan.despawn(buildingdrag);
        }
    }
}
