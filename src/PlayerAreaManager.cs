/*
 * Keeps one player's farm on screen in step with the game model by filling a fixed pool of
 * pre-placed field and border row slots, working outwards from the centre. Setup claims the centre
 * vertical border column. Each AddRow then claims the next free field row, horizontal border row
 * and vertical border column on the left or right, and records every id in two maps from model id
 * to scene object. The other methods look objects up through those maps to draw buildings, fences,
 * troughs and animals, so a row must be added before anything on it can be drawn. The raycast
 * toggles decide whether clicks land on fields or on borders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ddNet.Logic.ABV.Model;
using Assets.Scripts.GameScreen;

public class PlayerAreaManager : MonoBehaviour
{
    /// <summary>
    /// Slots are ordered from left to right, and the same row cursor indexes both this array and
    /// HorizontalBorderRows.
    /// </summary>
    public FieldRow[] FieldRows;
    public VerticalBorderRow[] VerticalBorderRows;
    public HorizontalBorderRow[] HorizontalBorderRows;

    public GameObject WohnhuetteField;

    public ScrollRect ScrollRect;

    /// <summary>
    /// Maps a model field id to the scene object drawn for it. Only AddRow fills it and Setup
    /// empties it, so a key here means that field is shown.
    /// </summary>
    public Dictionary<int, FarmFieldGO> GuidsToFarmFieldGOs = new Dictionary<int, FarmFieldGO>();
    /// <summary>
    /// Maps a model border id to its scene object and is filled by Setup and AddRow. Indexing it
    /// with an id it does not hold throws KeyNotFoundException.
    /// </summary>
    public Dictionary<int, BorderGO> GuidsToBordersGOs = new Dictionary<int, BorderGO>();

    /// <summary>
    /// Next free vertical border column on each side. Both start at the centre slot 5, and Setup
    /// moves them to 4 and 6 after claiming column 5.
    /// </summary>
    private int leftverticalborderindex = 5;
    private int rightverticalborderindex = 5;
    private int verticalbordercount = 13;

    /// <summary>
    /// Next free field row on each side. Both point at slot 5 until the first row is added, which
    /// fills that slot and moves both cursors past it.
    /// </summary>
    private int leftrowindex = 5;
    private int rightrowindex = 5;
    private int rowcount = 12;

    /// <summary>
    /// Redraws fences from the model for every field that is shown. A field with a building is
    /// fenced on all four sides (as AddBuilding draws it), while any other field only shows the
    /// sides the model marks as occupied. Any border id missing from the map throws.
    /// </summary>
    public void CheckBorderVisibility(Player player)
    {
        foreach (var b in GuidsToFarmFieldGOs)
        {
            // Looks up the model field by the shown field's id, so every mapped field must also
            // exist in the model.
            FarmField ff = player.Farm.FarmFields[b.Key];
            if (ff.Building != BuildingType.EmptyFarm)
            {
                // These lines index the map directly, so an unmapped id throws without the log
                // line that AddBorder(int) writes.
                GuidsToBordersGOs[ff.FarmFieldBorders[BorderDirection.Left]].AddBorder();
                GuidsToBordersGOs[ff.FarmFieldBorders[BorderDirection.Right]].AddBorder();
                GuidsToBordersGOs[ff.FarmFieldBorders[BorderDirection.Bottom]].AddBorder();
                GuidsToBordersGOs[ff.FarmFieldBorders[BorderDirection.Top]].AddBorder();
            }
            else
            {
                // Reads the model border to see whether it is occupied. This method only ever adds
                // fences, so a fence that is already drawn stays drawn.
                FarmFieldBorder ffBorder = player.Farm.FarmFieldBorders[ff.FarmFieldBorders[BorderDirection.Left]];
                if (ffBorder.Occupied)
                {
                    GuidsToBordersGOs[ffBorder.Id].AddBorder();
                }
                FarmFieldBorder ffBorderRight = player.Farm.FarmFieldBorders[ff.FarmFieldBorders[BorderDirection.Right]];
                if (ffBorderRight.Occupied)
                {
                    GuidsToBordersGOs[ffBorderRight.Id].AddBorder();
                }
                FarmFieldBorder ffBorderDown = player.Farm.FarmFieldBorders[ff.FarmFieldBorders[BorderDirection.Bottom]];
                if (ffBorderDown.Occupied)
                {
                    GuidsToBordersGOs[ffBorderDown.Id].AddBorder();
                }
                FarmFieldBorder ffBorderUp = player.Farm.FarmFieldBorders[ff.FarmFieldBorders[BorderDirection.Top]];
                if (ffBorderUp.Occupied)
                {
                    GuidsToBordersGOs[ffBorderUp.Id].AddBorder();
                }
            }
        }
    }

    /// <summary>
    /// Lets clicks reach field rows but not border rows. ActivateBorderRaycasts does the exact
    /// opposite.
    /// </summary>
    public void ActivateRowRaycasts()
    {
        foreach (var item in VerticalBorderRows)
        {
            item.ActivateRaycastBlocker(false);
        }
        foreach (var item in HorizontalBorderRows)
        {
            item.ActivateRaycastBlocker(false);
        }
        foreach (var item in FieldRows)
        {
            item.ActivateRaycastBlocker(true);
        }
    }
    
    public void ActivateBorderRaycasts()
    {
        foreach (var item in VerticalBorderRows)
        {
            item.ActivateRaycastBlocker(true);
        }
        foreach (var item in HorizontalBorderRows)
        {
            item.ActivateRaycastBlocker(true);
        }
        foreach (var item in FieldRows)
        {
            item.ActivateRaycastBlocker(false);
        }
    }

    /// <summary>
    /// Resets the area for a new farm. firstBorderIds must hold at least three ids, ordered top,
    /// middle and bottom, for the centre vertical column.
    /// </summary>
    public void Setup(Int32[] firstBorderIds)
    {
        leftverticalborderindex = rightverticalborderindex = leftrowindex = rightrowindex = 5;
        GuidsToBordersGOs.Clear();
        GuidsToFarmFieldGOs.Clear();
        // ClearAll strips only the visuals; the maps and cursors are reset on the lines above.
        ClearAll();
        VerticalBorderRow bordersVertical = VerticalBorderRows[leftverticalborderindex];
        bordersVertical.SetIDs(firstBorderIds[0], firstBorderIds[1], firstBorderIds[2]);
        GuidsToBordersGOs[firstBorderIds[0]] = bordersVertical.TopBorder;
        GuidsToBordersGOs[firstBorderIds[1]] = bordersVertical.MiddleBorder;
        GuidsToBordersGOs[firstBorderIds[2]] = bordersVertical.BottomBorder;
        // Column 5 is now taken, so the left side continues at 4 and the right side at 6.
        leftverticalborderindex--;
        rightverticalborderindex++;
        // Centres the scroll view on the middle slot, where growth starts.
        ScrollRect.horizontalNormalizedPosition = 0.5f;
    }


    /// <summary>
    /// Right adds on the right side; every other direction, including Top and Bottom, adds on the
    /// left.
    /// </summary>
    public void AddRow(BorderDirection direction, Int32[] newFieldIds, Int32[] newBorderIds)
    {
        if (direction == BorderDirection.Right)
        {
            AddNewRightRow(newFieldIds, newBorderIds);
        }
        else
        {
            AddNewLeftRow(newFieldIds, newBorderIds);
        }
    }

    /// <summary>
    /// Fills field row leftrowindex with newFieldIds 0 to 2 (top, middle, bottom) and the matching
    /// horizontal border row with newBorderIds 0 to 3 from top to bottom. It then fills vertical
    /// column leftverticalborderindex with ids 4 to 6, so newBorderIds needs at least seven
    /// entries. The cursors are not bounds checked, so once leftrowindex drops below zero the array
    /// access throws.
    /// </summary>
    private void AddNewLeftRow(int[] newFieldIds, int[] newBorderIds)
    {
        FieldRow fieldRow = FieldRows[leftrowindex];
        fieldRow.SetIds(newFieldIds[0], newFieldIds[1], newFieldIds[2]);
        GuidsToFarmFieldGOs[newFieldIds[0]] = fieldRow.TopField;
        GuidsToFarmFieldGOs[newFieldIds[1]] = fieldRow.MiddleField;
        GuidsToFarmFieldGOs[newFieldIds[2]] = fieldRow.BottomField;

        HorizontalBorderRow hRow = HorizontalBorderRows[leftrowindex];
        hRow.SetIDs(newBorderIds[0], newBorderIds[1], newBorderIds[2], newBorderIds[3]);
        GuidsToBordersGOs[newBorderIds[0]] = hRow.TopBorder;
        GuidsToBordersGOs[newBorderIds[1]] = hRow.MiddleTopBorder;
        GuidsToBordersGOs[newBorderIds[2]] = hRow.MiddleBottomBorder;
        GuidsToBordersGOs[newBorderIds[3]] = hRow.BottomBorder;

        VerticalBorderRow vRow = VerticalBorderRows[leftverticalborderindex];
        vRow.SetIDs(newBorderIds[4], newBorderIds[5], newBorderIds[6]);
        GuidsToBordersGOs[newBorderIds[4]] = vRow.TopBorder;
        GuidsToBordersGOs[newBorderIds[5]] = vRow.MiddleBorder;
        GuidsToBordersGOs[newBorderIds[6]] = vRow.BottomBorder;

        // The cursors coincide only for the first row. For example, both are 5, the row fills slot
        // 5, right moves to 6 and left to 4, so the next row on either side takes a fresh slot.
        if (rightrowindex == leftrowindex)
        {
            rightrowindex++;
        }
        leftrowindex--;
        leftverticalborderindex--;
    }


    /// <summary>
    /// Mirrors AddNewLeftRow: it fills slot rightrowindex and vertical column
    /// rightverticalborderindex, then moves both right cursors up. Past the last slot the array
    /// access throws.
    /// </summary>
    private void AddNewRightRow(int[] newFieldIds, int[] newBorderIds)
    {
        FieldRow fieldRow = FieldRows[rightrowindex];
        fieldRow.SetIds(newFieldIds[0], newFieldIds[1], newFieldIds[2]);
        GuidsToFarmFieldGOs[newFieldIds[0]] = fieldRow.TopField;
        GuidsToFarmFieldGOs[newFieldIds[1]] = fieldRow.MiddleField;
        GuidsToFarmFieldGOs[newFieldIds[2]] = fieldRow.BottomField;

        HorizontalBorderRow hRow = HorizontalBorderRows[rightrowindex];
        hRow.SetIDs(newBorderIds[0], newBorderIds[1], newBorderIds[2], newBorderIds[3]);
        GuidsToBordersGOs[newBorderIds[0]] = hRow.TopBorder;
        GuidsToBordersGOs[newBorderIds[1]] = hRow.MiddleTopBorder;
        GuidsToBordersGOs[newBorderIds[2]] = hRow.MiddleBottomBorder;
        GuidsToBordersGOs[newBorderIds[3]] = hRow.BottomBorder;

        VerticalBorderRow vRow = VerticalBorderRows[rightverticalborderindex];
        vRow.SetIDs(newBorderIds[4], newBorderIds[5], newBorderIds[6]);
        GuidsToBordersGOs[newBorderIds[4]] = vRow.TopBorder;
        GuidsToBordersGOs[newBorderIds[5]] = vRow.MiddleBorder;
        GuidsToBordersGOs[newBorderIds[6]] = vRow.BottomBorder;

        // Applies the same first-row rule as the left side: after slot 5 is filled, left moves to
        // 4 while right moves to 6.
        if (leftrowindex == rightrowindex)
        {
            leftrowindex--;
        }
        rightrowindex++;
        rightverticalborderindex++;
    }

    /// <summary>
    /// Places the building on the shown field and fences all four of its sides. The field id must
    /// be mapped, or the lookup throws before anything is drawn. When wohnhuette is set, the field
    /// is stored in WohnhuetteField, and a later call with it set replaces the earlier one.
    /// </summary>
    public void AddBuilding(FarmField farmField, GameObject buildinggo, bool wohnhuette, Guid playerId)
    {
        FarmFieldGO farmFieldGo = GuidsToFarmFieldGOs[farmField.Id];
        farmFieldGo.AddBuilding(buildinggo, playerId);
        AddBorder(farmField.FarmFieldBorders[BorderDirection.Bottom]);
        AddBorder(farmField.FarmFieldBorders[BorderDirection.Left]);
        AddBorder(farmField.FarmFieldBorders[BorderDirection.Right]);
        AddBorder(farmField.FarmFieldBorders[BorderDirection.Top]);
        if (wohnhuette)
        {
            WohnhuetteField = farmFieldGo.gameObject;
        }
    }

    public void AddBorder(FarmFieldBorder farmFieldBorder)
    {
        AddBorder(farmFieldBorder.Id);
    }

    /// <summary>
    /// A missing id is logged with its value and then rethrown, so the caller still sees the
    /// KeyNotFoundException.
    /// </summary>
    public void AddBorder(int farmFieldBorderId)
    {
        try
        {
            BorderGO borderGo = GuidsToBordersGOs[farmFieldBorderId];
            borderGo.AddBorder();
        }
        catch (KeyNotFoundException)
        {
            _GarvoVoLibs.Db.LogError("Farmfieldborder key not found: " + farmFieldBorderId);
            throw;
        }
    }

    /// <summary>
    /// Takes a trough instance from the TrashMan pool and hands it to the field as a building.
    /// Unlike AddBuilding, it draws no fences.
    /// </summary>
    public void AddFutterTrog(int selectedFieldId, Guid playerid)
    {
        FarmFieldGO farmFieldGo = GuidsToFarmFieldGOs[selectedFieldId];
        farmFieldGo.AddBuilding(TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>.Instance.FutterTrog), playerid);
    }

    /// <summary>
    /// Refreshes animals on shown fields only; model fields without a row are skipped.
    /// </summary>
    public void UpdateAnimals()
    {
        foreach (var ff in GuidsToFarmFieldGOs.Values)
        {
            ff.UpdateAnimals();
        }
    }

    /// <summary>
    /// Previews the slot that the next AddRow in that direction would fill. Top and Bottom do
    /// nothing here, even though AddRow treats them as Left.
    /// </summary>
    public void TestDirectionRow(BorderDirection direction)
    {
        switch (direction)
        {
            case BorderDirection.Right:
                FieldRows[rightrowindex].TestRow();
                break;
            case BorderDirection.Left:
                FieldRows[leftrowindex].TestRow();
                break;
        }
    }

    /// <summary>
    /// Clears the same slot TestDirectionRow used, provided no row was added in between.
    /// </summary>
    public void RemoveTestDirection(BorderDirection direction)
    {
        switch (direction)
        {
            case BorderDirection.Right:
                FieldRows[rightrowindex].ClearAll();
                break;
            case BorderDirection.Left:
                FieldRows[leftrowindex].ClearAll();
                break;
        }
    }

    /// <summary>
    /// Resets every slot in all three arrays, whether mapped or not, but leaves the maps and
    /// cursors unchanged.
    /// </summary>
    public void ClearAll()
    {
        foreach (var item in FieldRows)
        {
            item.ClearAll();
        }
        foreach (var item in VerticalBorderRows)
        {
            item.ClearAll();
        }
        foreach (var item in HorizontalBorderRows)
        {
            item.ClearAll();
        }
       
    }
}
