using UnityEngine;
using UnityEngine.StandIn;

namespace Example
{
    /// <summary>
    /// What the game's scene holds: one object per manager with its component, and the inspector
    /// values the code reads and has no usable default for. Prefabs sit under an inactive holder,
    /// as assets that are not part of the running scene.
    /// </summary>
    public static class Scene
    {
        public static void Build()
        {
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);

            new GameObject("TrashMan").AddComponent<TrashMan>();

            var camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>().orthographic = true;
            camera.AddComponent<AspectToSizeFitter>();

            BuildVillageLife(prefabs.transform);
        }

        /// <summary>
        /// The decorative life of the village: drifting clouds, carts on the street in both
        /// directions, and a puff of chimney smoke that removes itself.
        /// </summary>
        private static void BuildVillageLife(Transform prefabs)
        {
            var cloud = new GameObject("Cloud");
            cloud.transform.SetParent(prefabs);
            var clouds = new GameObject("Clouds").AddComponent<CloudGenerator>();
            clouds.transform.position = new Vector3(-12, 0, 0);
            clouds.Clouds = new[] { cloud };
            clouds.MinSpawnY = 2;
            clouds.MaxSpawnY = 4;
            clouds.MaxX = 24;
            clouds.MinSpeed = 0.5f;
            clouds.MaxSpeed = 1.5f;
            clouds.MinScale = 0.8f;
            clouds.MaxScale = 1.2f;

            var cart = new GameObject("Cart");
            cart.transform.SetParent(prefabs);
            var follower = cart.AddComponent<StreetFollower>();
            Host.Set(follower, "Speed", 4f);
            Host.Set(follower, "Cyclelength", 1f);
            Host.Set(follower, "Cycleheight", 0.1f);
            foreach (var forward in new[] { true, false })
            {
                var spawner = new GameObject(forward ? "Street (east)" : "Street (west)").AddComponent<StreetObjectSpawner>();
                spawner.transform.position = new Vector3(forward ? -8 : 8, -3, 0);
                Host.Set(spawner, "minTimeForObject", 1f);
                Host.Set(spawner, "maxTimeForObject", 3f);
                Host.Set(spawner, "streetFollowers", new[] { follower });
                Host.Set(spawner, "Forward", forward);
            }

            new GameObject("Chimney Smoke").AddComponent<SelfDespawn>().lifeTime = 3f;
        }
    }
}
