/*
 * Runs the tutorial overlay as a singleton. Show first clears every highlight, then starts the
 * tweener's Exit transition; its callback sets the blocker, fills both text fields from the step's
 * localization key, posts a step counter to the top panel and plays an Enter transition. The Show*
 * methods switch on single highlights, which stay on until the next DisableAnims. Clicked advances
 * the tutorial with a one-second debounce. Hide and ExitClicked leave the tutorial view, the
 * latter only after a yes/no confirmation.
 */
using Assets.Scripts.GameScreen;
using ParticlePlayground;
using UnityEngine;
using UnityEngine.UI;

public class TutorialScreenManager : zfMonoBehaviourSingleton<TutorialScreenManager>
{
    #region Fields

    /// <summary>
    /// Fetched from this GameObject in Awake; plays the named Exit and Enter transitions used by
    /// Show and Hide.
    /// </summary>
    private zfUGUITweener tweener;

    public GameObject Peter;
    public GameObject QuestionMark;

    public Text Content;
    public Text Content2;

    public GameObject Blocker;
    public GameObject LeftPlayerHighlightVillage;
    public GameObject RightPlayerHighlightVillage;
    public GameObject TutFarmHighlight;
    public GameObject SpecialBuildingHighlight;
    public GameObject ScoreHighlight;
    public GameObject WoodHighlight;
    public GameObject BorderHighlight;
    public GameObject TutBorder1Highlight;
    public GameObject PigSheepHighlight;
    public GameObject AnimalHighlight;
    public GameObject PigCowHighlight;
    public GameObject HolzStartHighlight;
    public GameObject SteinHighlight;
    public GameObject ReedSheepHighlight;
    public GameObject Stein2Highlight;
    public GameObject HorseSheepHighlight;
    public GameObject FutterTrogHighlight;
    public GameObject TutFuttertrog1Highlight;
    public GameObject RessourceHighlight;
    public GameObject OwnRessourceHighlight;
    public GameObject StallHighlight;
    public GameObject FarmStallHighlight;
    public GameObject MauernHighlight;
    public GameObject TutBorder2Highlight;
    public GameObject TutBorder3Highlight;
    public GameObject ErweiternHighlight;
    public GameObject TuterweiterungHighlight;
    public GameObject StallungHighlight;
    public GameObject TutFuttertrog2Highlight;
    public GameObject StartSpielerHighlight;

    public GameObject ConfirmHighlight;

    /// <summary>
    /// Its alpha is set to zero on every DisableAnims call.
    /// </summary>
    [SerializeField]
    private CanvasGroup AnimCanvasGroup;

    #endregion

    #region Methods

    /// <summary>
    /// Caches the tweener before the singleton base Awake runs.
    /// </summary>
    protected override void Awake()
    {
        tweener = GetComponent<zfUGUITweener>();
        base.Awake();
    }

    private void Start()
    {
        // The blocker starts hidden; Show can turn it on and Hide turns it off.
        Blocker.SetActive(false);
    }
    /// <summary>
    /// Clears every highlight at once, so each step starts from a bare overlay before its Show*
    /// calls add what it needs. Called at the start of Show and before returning to the main menu.
    /// </summary>
    public void DisableAnims()
    {

        AnimCanvasGroup.alpha = 0;

        LeftPlayerHighlightVillage.SetActive(false);
        RightPlayerHighlightVillage.SetActive(false);
        TutFarmHighlight.SetActive(false);

        // The fourth child of each worker whose name starts with WorkerP1 is its highlight;
        // ShowWorkerHighlight turns the same child on.
        foreach (Transform child in WorkerPlacementManager._.transform)
        {
            if (child.name.StartsWith("WorkerP1"))
                child.GetChild(3).gameObject.SetActive(false);
        }

        SpecialBuildingHighlight.SetActive(false);
        ScoreHighlight.SetActive(false);
        WoodHighlight.SetActive(false);
        BorderHighlight.SetActive(false);
        TutBorder1Highlight.SetActive(false);
        PigSheepHighlight.SetActive(false);
        AnimalHighlight.SetActive(false);
        PigCowHighlight.SetActive(false);
        HolzStartHighlight.SetActive(false);
        SteinHighlight.SetActive(false);
        ReedSheepHighlight.SetActive(false);
        Stein2Highlight.SetActive(false);
        HorseSheepHighlight.SetActive(false);
        FutterTrogHighlight.SetActive(false);
        TutFuttertrog1Highlight.SetActive(false);
        RessourceHighlight.SetActive(false);
        OwnRessourceHighlight.SetActive(false);
        StallHighlight.SetActive(false);
        FarmStallHighlight.SetActive(false);
        MauernHighlight.SetActive(false);
        TutBorder2Highlight.SetActive(false);
        TutBorder3Highlight.SetActive(false);
        ErweiternHighlight.SetActive(false);
        TuterweiterungHighlight.SetActive(false);
        StallungHighlight.SetActive(false);
        TutFuttertrog2Highlight.SetActive(false);
        StartSpielerHighlight.SetActive(false);
        ConfirmHighlight.SetActive(false);
    }

    /// <summary>
    /// Only disables the PlaygroundParticlesC components on the worker highlights and the confirm
    /// highlight, leaving the objects active; ShowHUDParticles reverses it.
    /// </summary>
    public void HideHUDParticles()
    {
        foreach (Transform child in WorkerPlacementManager._.transform)
        {
            if (child.name.StartsWith("WorkerP1"))
                child.GetChild(3).GetComponent<PlaygroundParticlesC>().enabled = false;
        }
        ConfirmHighlight.GetComponent<PlaygroundParticlesC>().enabled = false;
    }

    public void ShowHUDParticles()
    {
        foreach (Transform child in WorkerPlacementManager._.transform)
        {
            if (child.name.StartsWith("WorkerP1"))
                child.GetChild(3).GetComponent<PlaygroundParticlesC>().enabled = true;
        }
        ConfirmHighlight.GetComponent<PlaygroundParticlesC>().enabled = true;
    }

    /// <summary>
    /// Set true only inside Show's Exit callback, and false at once by Hide.
    /// </summary>
    public bool Shown = false;
    /// <summary>
    /// Debounce flag for Clicked, cleared one second after each accepted click.
    /// </summary>
    private bool blockclick = false;
    /// <summary>
    /// Holds the inverse of the last Show's block argument, so a step shown with block false
    /// ignores Clicked; before any Show, clicks are accepted.
    /// </summary>
    private bool block = false;

    /// <summary>
    /// ute picks the Peter figure over the question mark. tutorialstep is zero-based: 4 loads key
    /// Tut005, and with startstep 2 and totalsteps 10 the counter reads 3/8.
    /// </summary>
    public void Show(int tutorialstep, int totalsteps, bool block, bool ute, int startstep = 0, string suffix = "")
    {
        this.block = !block;
        Peter.SetActive(ute);
        QuestionMark.SetActive(!ute);

        // Highlights are cleared immediately, while text, blocker and counter change only inside
        // the callback given to the Exit transition.
        DisableAnims();
        string locastring = "Tut" + (tutorialstep + 1).ToString("000");
        tweener.StartTransition("Exit", () =>
        {
            Blocker.SetActive(block);

            string text = I2.Loc.ScriptLocalization.Get(locastring);
            Content.text = text;
            Content2.text = text;
            TopPanelManager.Instance.SetTutorialState((tutorialstep + 1 - startstep) + "/" + (totalsteps - startstep));
            Shown = true;

            // The suffix picks the Enter variant, an empty one playing plain Enter; Hidden skips
            // re-entry, yet Shown is still set true.
            if (suffix != "Hidden")
            {
                tweener.StartTransition("Enter" + suffix);
            }

        });
    }

    /// <summary>
    /// Only the yes callback clears the highlights and goes to the main menu; the no callback does
    /// nothing.
    /// </summary>
    public void ExitClicked()
    {
        YesNoActionPanelManager.Instance.Init(I2.Loc.ScriptLocalization.Get("EndTutorialText"), () =>
        {
            DisableAnims();
            MainGameScreenManager.Instance.ToMainMenuClicked();
        }, () => { }, true, false, true, false);
    }

    /// <summary>
    /// Unlike Show, leaves the highlights, text and step counter as they are.
    /// </summary>
    public void Hide()
    {
        Shown = false;
        Blocker.SetActive(false);
        tweener.StartTransition("Exit");
    }

    public void Clicked()
    {
        // Rejected while the debounce runs or while the current step was shown with block false.
        if (blockclick || block) return;
        blockclick = true;

        // Rapid taps therefore advance the tutorial at most once per second.
        Run.After(1f, () => { blockclick = false; });

        MainGameScreenManager.Instance.AdvanceTutorial();
    }
    #endregion

    /// <summary>
    /// Each Show* method below only activates highlights; they add to what is already visible until
    /// the next DisableAnims.
    /// </summary>
    public void ShowLeftPlayerHighlightVillage()
    {
        LeftPlayerHighlightVillage.SetActive(true);
    }

    public void ShowRightPlayerHighlightVillage()
    {
        RightPlayerHighlightVillage.SetActive(true);
    }

    public void ShowTutFarmHighlight()
    {
        TutFarmHighlight.SetActive(true);
    }


    /// <summary>
    /// Activates the same worker children that DisableAnims hides.
    /// </summary>
    public void ShowWorkerHighlight()
    {
        foreach (Transform child in WorkerPlacementManager._.transform)
        {
            if (child.name.StartsWith("WorkerP1"))
                child.GetChild(3).gameObject.SetActive(true);
        }
    }

    public void ShowSpecialBuildingHighlight()
    {
        SpecialBuildingHighlight.SetActive(true);
    }

    public void ShowWoodHighlight()
    {
        WoodHighlight.SetActive(true);
    }

    public void ShowBorderHighlight()
    {
        BorderHighlight.SetActive(true);
    }

    public void ShowScoreHighlight()
    {
        ScoreHighlight.SetActive(true);
    }

    public void ShowTutBorder1Highlight()
    {
        TutBorder1Highlight.SetActive(true);
    }

    public void ShowPigSheepHighlight()
    {
        PigSheepHighlight.SetActive(true);
    }

    public void ShowAnimalHighlight()
    {
        AnimalHighlight.SetActive(true);
    }

    public void ShowPigCowHighlight()
    {
        PigCowHighlight.SetActive(true);
    }

    /// <summary>
    /// Turns on eight highlights together; SteinHighlight and HorseSheepHighlight have no single
    /// Show* method of their own.
    /// </summary>
    public void ShowIncomeHighlight()
    {
        HolzStartHighlight.SetActive(true);
        WoodHighlight.SetActive(true);
        SteinHighlight.SetActive(true);
        Stein2Highlight.SetActive(true);
        ReedSheepHighlight.SetActive(true);
        PigSheepHighlight.SetActive(true);
        PigCowHighlight.SetActive(true);
        HorseSheepHighlight.SetActive(true);
    }

    public void ShowFutterTrogHighlight()
    {
        FutterTrogHighlight.SetActive(true);
    }

    public void ShowTutFuttertrog1Highlight()
    {
        TutFuttertrog1Highlight.SetActive(true);
    }

    public void ShowOwnRessourceHighlight()
    {
        OwnRessourceHighlight.SetActive(true);
    }

    public void ShowStein2Highlight()
    {
        Stein2Highlight.SetActive(true);
    }

    public void ShowStallHighlight()
    {
        StallHighlight.SetActive(true);
    }

    public void ShowFarmStallHighlight()
    {
        FarmStallHighlight.SetActive(true);
    }

    public void ShowMauernHighlight()
    {
        MauernHighlight.SetActive(true);
    }

    /// <summary>
    /// Also turns on TutBorder3Highlight, which has no Show* method of its own.
    /// </summary>
    public void ShowTutBorder2Highlight()
    {
        TutBorder2Highlight.SetActive(true);
        TutBorder3Highlight.SetActive(true);
    }

    public void ShowReedSheepHighlight()
    {
        ReedSheepHighlight.SetActive(true);
    }

    public void ShowErweiternHighlight()
    {
        ErweiternHighlight.SetActive(true);
    }

    public void ShowTuterweiterungHighlight()
    {
        TuterweiterungHighlight.SetActive(true);
    }

    public void ShowTutFuttertrog2Highlight()
    {
        TutFuttertrog2Highlight.SetActive(true);
    }

    public void ShowHolzStartHighlight()
    {
        HolzStartHighlight.SetActive(true);
    }

    public void ShowStallungHighlight()
    {
        StallungHighlight.SetActive(true);
    }

    public void ShowStartSpielerHighlight()
    {
        StartSpielerHighlight.SetActive(true);
    }

    public void ShowRessourceHighlight()
    {
        RessourceHighlight.SetActive(true);
    }

    /// <summary>
    /// Its particles can be switched separately through HideHUDParticles and ShowHUDParticles.
    /// </summary>
    public void ShowConfirmHighlight()
    {
        ConfirmHighlight.SetActive(true);
    }

}
