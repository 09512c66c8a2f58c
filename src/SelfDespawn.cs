using UnityEngine;

public class SelfDespawn : MonoBehaviour
{
	public float lifeTime = 1f;

	void OnEnable ()
	{
		// Despawns through TrashMan rather than Destroy, so the object goes back to its pool after
		// lifeTime seconds; each spawn from the pool enables it again.
		Run.After(lifeTime, () => {
			TrashMan.despawn(gameObject);
		});
	}
}
