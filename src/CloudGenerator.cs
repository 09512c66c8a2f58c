/*
 * Drifts randomly chosen cloud prefabs along x. Start spawns the first cloud, and each spawn
 * resets the timer with a new random wait between MinWaitTime and MaxWaitTime. Update adds frame
 * time until that wait is exceeded and spawns again. It then moves every tracked cloud by its
 * speed and despawns those past MaxX. Instances are obtained from and returned to TrashMan, and
 * spawnedClouds pairs each live cloud with its speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class CloudGenerator : MonoBehaviour {
    public GameObject[] Clouds;
    public float MinSpawnY;
    public float MaxSpawnY;
    public float MaxX;
    public float MinSpeed;
    public float MaxSpeed;
    public float MinScale;
    public float MaxScale;

    public bool RandomRotation;

    public float MinWaitTime = 5f;
    public float MaxWaitTime = 15f;

    private float targetWaitTime;
    private float timeWaited;

    private List<CloudDataHolder> spawnedClouds = new List<CloudDataHolder>();

    // Use this for initialization
    public void Start () {
        SpawnCloud();
	}

    public void SpawnCloud()
    {
        this.targetWaitTime = UnityEngine.Random.Range(MinWaitTime, MaxWaitTime);
        this.timeWaited = 0;
        // The integer overload excludes the upper bound, so with 3 prefabs the choice is 0, 1 or
        // 2; an empty Clouds array gives 0, and the indexing throws.
        var choice = Random.Range(0, this.Clouds.Length);
        var cloud = TrashMan.spawn(this.Clouds[choice]);

        cloud.transform.SetParent(this.transform, false);

        var scale = Random.Range(this.MinScale, this.MaxScale);

        cloud.transform.localScale = new Vector3(scale, scale, scale);

        var height = Random.Range(MinSpawnY, MaxSpawnY);

        // Clouds start at local x 0, directly at the generator, at a random height between
        // MinSpawnY and MaxSpawnY.
        cloud.transform.localPosition = new Vector3(0, height);

        var speed = Random.Range(MinSpeed, MaxSpeed);

        if (this.RandomRotation)
        {
            cloud.transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
        }

        this.spawnedClouds.Add(new CloudDataHolder
        {
            Speed = speed,
            Object = cloud
        });
    }

	// Update is called once per frame
	public void Update () {
        this.timeWaited += Time.deltaTime;

        if (this.timeWaited > this.targetWaitTime)
        {
            this.SpawnCloud();
        }

        var length = spawnedClouds.Count;

        // Walking backwards lets RemoveAt drop a cloud without shifting the indices still to be
        // visited.
        for (var i = length-1; i>=0; i--)
        {
            // Moves in world x by Speed times frame time, so Speed 2 over a 0.5 frame moves 1
            // unit, while the despawn test below compares local x with MaxX.
            this.spawnedClouds[i].Object.transform.position = new Vector3(this.spawnedClouds[i].Object.transform.position.x + (this.spawnedClouds[i].Speed * Time.deltaTime), this.spawnedClouds[i].Object.transform.position.y, this.spawnedClouds[i].Object.transform.position.z);

            if (this.spawnedClouds[i].Object.transform.localPosition.x > this.MaxX)
            {
                TrashMan.despawn(this.spawnedClouds[i].Object);
                this.spawnedClouds.RemoveAt(i);
            }
        }

    }
}

[System.Serializable]
public class CloudDataHolder
{
    public GameObject Object;

    public float Speed;
}
