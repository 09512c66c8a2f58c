/*
 * A clickable border slot in the UI that lazily builds a hidden target marker, laid out like its
 * BorderImage, plus a Button on first use. It moves between three display states: a placed border
 * in white, a test preview in another tint, or no border, where the marker shows if enabled.
 * Clicks made during border interaction either remove the preview or ask BorderPlacementManager to
 * place a border for this Guid.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using UnityEngine;
using UnityEngine.UI;

public class BorderGO : MonoBehaviour
{
    public int Guid;
    public Image BorderImage;

    private GameObject borderTarget;

    private bool initialized;
    private bool placed; //means it has been sucessfully placed
    /// <summary>
    /// Remembered so that removing a border can restore the marker's visibility.
    /// </summary>
    private bool targetenabled;
    private bool testborder;

    /// <summary>
    /// Runs only once; all public methods except EnableTarget and Clicked call it first, so the
    /// marker and Button exist before use.
    /// </summary>
    private void Init()
    {
        if (initialized) return;

        placed = false;
        initialized = true;

        if (BorderImage == null)
        {
            // Falls back to the first child when no image is assigned in the inspector.
            BorderImage = transform.GetChild(0).GetComponent<Image>();
        }

        borderTarget = Instantiate(zfMonoBehaviourSingleton<PrefabHolder>._.BorderTarget);

        RectTransform newbordertr = borderTarget.GetComponent<RectTransform>();
        RectTransform borderimagetr = BorderImage.GetComponent<RectTransform>();

        newbordertr.SetParent(transform);
        // Index 1 puts the marker right after child 0, where the fallback BorderImage is looked
        // up.
        newbordertr.SetSiblingIndex(1);
        // Layout is copied from the border image so the marker covers the same rectangle.
        newbordertr.anchorMax = borderimagetr.anchorMax;
        newbordertr.anchorMin = borderimagetr.anchorMin;
        newbordertr.anchoredPosition = borderimagetr.anchoredPosition3D;
        newbordertr.anchoredPosition3D = borderimagetr.anchoredPosition3D;
        newbordertr.offsetMax = borderimagetr.offsetMax;
        newbordertr.offsetMin = borderimagetr.offsetMin;
        newbordertr.pivot = borderimagetr.pivot;
        newbordertr.sizeDelta = borderimagetr.sizeDelta;
        newbordertr.rotation = borderimagetr.rotation;

        borderTarget.SetActive(false);

        // The Button added here makes the whole object clickable and routes clicks to Clicked.
        Button btn = gameObject.AddComponent<Button>();
        btn.onClick.AddListener(() => { Clicked(); });
    }


    public void AddBorder()
    {
        Init();

        placed = true;
        BorderImage.color = Color.white;
        BorderImage.gameObject.SetActive(true);
    }

    public void TestBorder()
    {
        Init();

        // A placed border is never replaced by the preview.
        if (placed) return;

        testborder = true;

        borderTarget.SetActive(false);

        BorderImage.color = new Color(0f, 0.8745098f, 1f, 1f);
        BorderImage.gameObject.SetActive(true);
    }

    public void RemoveBorder()
    {
        Init();
        placed = false;
        testborder = false;
        BorderImage.gameObject.SetActive(false);
        borderTarget.SetActive(targetenabled);
    }

    public void RemoveTestBorder()
    {
        Init();
        if (placed) return;

        testborder = false;
        borderTarget.SetActive(targetenabled);
        BorderImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Does not call Init, so another public method must run first or borderTarget is still unset.
    /// The marker shows only when enabled and no border is placed.
    /// </summary>
    public void EnableTarget(bool enabled)
    {
        targetenabled = enabled;
        borderTarget.SetActive(targetenabled && !placed);
    }

    public void Clicked()
    {
        Game currentGame = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;

        // Ignores clicks on placed borders, clicks outside border interaction mode, and Guids
        // absent from the current player's farm borders.
        if (placed || zfMonoBehaviourSingleton<MainGameScreenManager>._.InteractionType != InteractionType.Border ||
            !currentGame.Players[currentGame.CurrentPlayer].Farm.FarmFieldBorders.ContainsKey(Guid))
            return;

        // Clicking a previewed border asks the manager to remove it; otherwise the manager tries
        // to place it for the placing player.
        if (testborder)
        {
            zfMonoBehaviourSingleton<BorderPlacementManager>._.RemoveBorder(Guid);
        }
        else
        {
            zfMonoBehaviourSingleton<BorderPlacementManager>._.Tryborder(zfMonoBehaviourSingleton<BorderPlacementManager>._.PlacingPlayer.Id, Guid);
        }
    }
}
