/*
 * Routes a click to one of two screens, chosen by FieldType: the info screen for a regular action
 * field, or the special-building chooser for the special-building field. During the tutorial both
 * paths are gated to step 12.
 */
using UnityEngine;
using ddNet.Logic.ABV.Model;
using System.Linq;
using Assets.Scripts.GameScreen;

public class ActionfieldInfoButton : MonoBehaviour {

	public ActionFieldType FieldType;

	public void Clicked()
	{
		if (FieldType != ActionFieldType.SpecialBuilding)
		{
			// In the tutorial only step 12 gets through; outside it every click shows the info.
			if (MainGameScreenManager._.InTutorial && MainGameScreenManager._.TutorialStep != 12)
				return;

			zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Hide();
			zfMonoBehaviourSingleton<InfoScreen>._.ShowActionFieldInfo(FieldType);
		}
		else
		{
			if (MainGameScreenManager._.InTutorial)
			{
				// At step 12 the click also advances the tutorial before the chooser opens; any
				// other tutorial step ignores it.
				if (MainGameScreenManager._.TutorialStep == 12)
					MainGameScreenManager._.AdvanceTutorial();
				else
					return;
			}

			Game game = GameHolder.Instance.GetCurrentGameData().Data;
			zfMonoBehaviourSingleton<SpecialBuildingChooserManager>.Instance.Show(false,
			                                                           game.AvailableBuildings,
			                                                           game.AllBuildings.Keys.ToList(),                                                          
			                                                           game.CurrentPlayer, false);
		}
		
	}
}
