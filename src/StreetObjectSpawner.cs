/*
 * Spawns a randomly picked StreetFollower prefab through TrashMan after each random wait between
 * minTimeForObject and maxTimeForObject. The spawned object is parented here and sent toward the
 * mirrored x of this spawner.
 */
using UnityEngine;

public class StreetObjectSpawner : MonoBehaviour
{

    [SerializeField]
    private float minTimeForObject;
    [SerializeField]
    private float maxTimeForObject;
    [SerializeField]
    private StreetFollower[] streetFollowers;
    [SerializeField]
    private bool Forward;

    private float timewaited;
    private float actualwaittime;

    public void Start()
    {
        SetActualWaitTime();
    }

    private void SetActualWaitTime()
    {
        actualwaittime = Random.Range(minTimeForObject, maxTimeForObject);
    }

    public void Update()
    {
        timewaited += Time.deltaTime;
        if (timewaited >= actualwaittime)
        {
            Spawn();

            SetActualWaitTime();
            // Reset after the next wait is drawn, so any time past the threshold is dropped, not
            // carried over.
            timewaited = 0;
        }
    }

    private void Spawn()
    {
        // Integer Random.Range excludes the upper bound, so every index of the array can be
        // chosen; an empty array throws on the lookup below.
        int randomnumber = Random.Range(0, streetFollowers.Length);

        GameObject NewStreetFollower = TrashMan.spawn(streetFollowers[randomnumber].gameObject, new Vector3(), new Quaternion());
        NewStreetFollower.transform.position = transform.position;
        NewStreetFollower.transform.SetParent(transform);
        NewStreetFollower.transform.rotation = streetFollowers[randomnumber].gameObject.transform.rotation;
        NewStreetFollower.transform.localScale = streetFollowers[randomnumber].gameObject.transform.localScale;
        NewStreetFollower.GetComponent<StreetFollower>().Forward = Forward;
        // The spawner's world x negated: a spawner at x = -10 moving forward lets followers run
        // until x passes 10.
        NewStreetFollower.GetComponent<StreetFollower>().EndPos = -transform.position.x;
        if (!Forward)
        {
            // Backward followers are turned 180 degrees about z from the prefab's rotation.
            NewStreetFollower.transform.rotation = Quaternion.Euler(0, 0, NewStreetFollower.transform.rotation.eulerAngles.z + 180);

        }
    }
}
