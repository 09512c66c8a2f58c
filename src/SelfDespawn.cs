using UnityEngine;

public class SelfDespawn : MonoBehaviour
{
	public float lifeTime = 1f;

	void Start ()
	{
		// Despawns through TrashMan rather than Destroy, so the object goes back to its pool after
		// lifeTime seconds.
		Run.After(lifeTime, () => {
			TrashMan.despawn(gameObject);
		});
	}
}
