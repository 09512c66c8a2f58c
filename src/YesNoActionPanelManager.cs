using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The question panel: Init shows a question with a yes and a no button; each button closes the
/// panel and runs its action. The panel is this manager's object, hidden while no question is
/// open.
/// </summary>
public class YesNoActionPanelManager : zfMonoBehaviourSingleton<YesNoActionPanelManager>
{
    public Text QuestionText;
    public Button YesButton;
    public Button NoButton;

    private Action yesAction;
    private Action noAction;
    private bool noOnBack;
    private bool keepOpen;
    private bool asked;

    protected override void Awake()
    {
        base.Awake();
        if ((object)Instance != this)
        {
            return;
        }
        YesButton.onClick.AddListener(YesClicked);
        NoButton.onClick.AddListener(NoClicked);
        if (!asked)
        {
            gameObject.SetActive(false);
        }
    }

    /// <param name="question">The question shown.</param>
    /// <param name="yes">Runs when yes is chosen.</param>
    /// <param name="no">Runs when no is chosen.</param>
    /// <param name="onTop">The panel is drawn over every other object beside it (blockers, the tutorial).</param>
    /// <param name="yesOnly">A notice: only the yes button is offered.</param>
    /// <param name="noOnBack">The back key (Escape) answers no.</param>
    /// <param name="keepOpen">The panel stays open after an answer.</param>
    public void Init(string question, Action yes, Action no, bool onTop = false, bool yesOnly = false, bool noOnBack = false, bool keepOpen = false)
    {
        asked = true;
        yesAction = yes;
        noAction = no;
        this.noOnBack = noOnBack;
        this.keepOpen = keepOpen;
        QuestionText.text = question;
        YesButton.gameObject.SetActive(true);
        NoButton.gameObject.SetActive(!yesOnly);
        if (onTop)
        {
            transform.SetAsLastSibling();
        }
        gameObject.SetActive(true);
    }

    /// <summary>Closes the panel without an answer.</summary>
    public void Hide()
    {
        yesAction = null;
        noAction = null;
        gameObject.SetActive(false);
    }

    public void YesClicked()
    {
        Answer(yesAction);
    }

    public void NoClicked()
    {
        Answer(noAction);
    }

    private void Update()
    {
        if (noOnBack && Input.GetKeyDown(KeyCode.Escape))
        {
            NoClicked();
        }
    }

    private void Answer(Action action)
    {
        if (!keepOpen)
        {
            Hide();
        }
        if (action != null)
        {
            action();
        }
    }
}
