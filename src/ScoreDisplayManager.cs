/*
 * Fills a score panel for one player from the current game data and plays its enter and exit
 * transitions. The tutorial advances when the panel is shown at step 16 and when it is hidden at
 * step 18.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using ddNet.Logic.ABV.Model;
using Assets.Scripts.GameScreen;

public class ScoreDisplayManager : MonoBehaviour
{
    [SerializeField]
    private Text TotalScore;
    [SerializeField]
    private Text BuildingScore;
    [SerializeField]
    private Text FilledExpansionScore;
    [SerializeField]
    private Text SheepScore;
    [SerializeField]
    private Text PigScore;
    [SerializeField]
    private Text CowScore;
    [SerializeField]
    private Text HorseScore;

    public void ShowScore(Guid playerGuid)
    {
        // The tutorial check runs before any player data is read, so the tutorial advances even if
        // the lookup below throws.
        if (MainGameScreenManager.@_.InTutorial && MainGameScreenManager.Instance.TutorialStep == 16)
        {
            MainGameScreenManager.@_.AdvanceTutorial();
        }
        GetComponent<zfUGUITweener>().StartTransition("Enter");
        Player player = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.@_.GetCurrentGameData().Data.Players[playerGuid];

        // Shows one decimal place, so a score of 12 appears as 12.0.
        TotalScore.text = player.Score.ToString("F1");
        BuildingScore.text = player.ABVScoreDetail.BuildingScore.ToString();
        FilledExpansionScore.text = player.ABVScoreDetail.FarmFieldsFullScore.ToString();

        // Each animal line reads as count score plus bonus score, such as 4 + 2.
        SheepScore.text = player.ABVScoreDetail.AnimalCountScores[AnimalType.Sheep] + " + " + player.ABVScoreDetail.AnimalBonusScores[AnimalType.Sheep];
        CowScore.text = player.ABVScoreDetail.AnimalCountScores[AnimalType.Cow] + " + " + player.ABVScoreDetail.AnimalBonusScores[AnimalType.Cow];
        HorseScore.text = player.ABVScoreDetail.AnimalCountScores[AnimalType.Horse] + " + " + player.ABVScoreDetail.AnimalBonusScores[AnimalType.Horse];
        PigScore.text = player.ABVScoreDetail.AnimalCountScores[AnimalType.Pig] + " + " + player.ABVScoreDetail.AnimalBonusScores[AnimalType.Pig];
    }

    public void Hide()
    {
        GetComponent<zfUGUITweener>().StartTransition("Exit");
        if (MainGameScreenManager.@_.InTutorial && MainGameScreenManager.Instance.TutorialStep == 18)
        {
            MainGameScreenManager.@_.AdvanceTutorial();
        }
    }

    /// <summary>
    /// Index 0 shows the player on the left; any other index shows the player on the right.
    /// </summary>
    public void EnterScoreDisplayClicked(Int32 index)
    {
        if (index == 0)
        {
            ShowScore(MainGameScreenManager.Instance.DirectionToGuid[BorderDirection.Left]);
        }
        else
        {
            ShowScore(MainGameScreenManager.Instance.DirectionToGuid[BorderDirection.Right]);
        }
    }

}
