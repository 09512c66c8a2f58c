/*
 * Hides its own game object on click, then invokes the assigned confirm callback.
 */
using UnityEngine;

public class ActionButton : MonoBehaviour {

	public System.Action ConfirmAction;

	public void Clicked()
	{
		gameObject.SetActive(false);
		ConfirmAction();
	}
}
