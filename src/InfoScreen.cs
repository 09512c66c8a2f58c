/*
 * Shows a popup with a localized title and description for an action field type or a building
 * type, and hides it again. Text is looked up by composed keys: the title uses the type name plus
 * "_Name", and the content uses the type name alone, each under a "Field" or "Building" prefix.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class InfoScreen : zfMonoBehaviourSingleton<InfoScreen>
{
	public void ShowActionFieldInfo(ActionFieldType fieldType)
	{
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("WindowPopup");
		base.GetComponent<zfUGUITweener>().StartTransition("Enter", null);
		this.title.text = ScriptLocalization.Get(string.Format("Field{0}_{1}", fieldType, "Name"));
		this.content.text = ScriptLocalization.Get("Field" + fieldType);
	}

	public void ShowBuildingInfo(BuildingType buildingType)
	{
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("WindowPopup");
		base.GetComponent<zfUGUITweener>().StartTransition("Enter", null);
		this.title.text = ScriptLocalization.Get(string.Format("Building{0}_{1}", buildingType, "Name"));
		this.content.text = ScriptLocalization.Get("Building" + buildingType);
	}

	public void Hide()
	{
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("WindowExit");
		base.GetComponent<zfUGUITweener>().StartTransition("Exit", null);
	}

	[SerializeField]
	private Text title;

	[SerializeField]
	private Text content;
}
