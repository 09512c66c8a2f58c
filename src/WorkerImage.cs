/*
 * Holds references to three image GameObjects, with no behaviour.
 */
using UnityEngine;

public class WorkerImage : MonoBehaviour
{

	public GameObject Image3W;
	public GameObject Image2W;
	public GameObject Image1W;
}
