/*
 * Asks for confirmation on the shared yes/no panel with localized text before quitting, and
 * declining does nothing.
 */
using UnityEngine;
using I2.Loc;

public class ExitGameButton : MonoBehaviour
{
	void Start ()
	{
		
	}
	
	public void OnClick ()
	{
		YesNoActionPanelManager.Instance.Init (ScriptLocalization.Get ("Really quit"), () => Application.Quit (), () => {}, false, false, false, false);
	}

}
