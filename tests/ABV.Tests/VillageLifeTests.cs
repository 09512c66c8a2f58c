/*
 * Starts the scene, lets it run, and checks the village's moving scenery and the camera's size
 * against the screen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace ABV.Tests
{
    public class VillageLifeTests
    {
        [Fact]
        public void CloudsAndCartsComeAndGoWhileTheSmokeFades()
        {
            SceneFixture.Start();
            Host.Wait(5);

            // After five seconds the show listing includes spawned cloud and cart copies but no
            // chimney smoke.
            var shown = Host.Execute("show");
            Assert.Contains("Cloud(Clone)", shown);
            Assert.Contains("Cart(Clone)", shown);
            Assert.DoesNotContain("Chimney Smoke", shown);

            // Every cloud and cart is despawned at its end: none is ever seen past it.
            for (var i = 0; i < 60; i++)
            {
                Host.Wait(1);
                foreach (var cart in Object.FindObjectsOfType<StreetFollower>().Where(f => f.gameObject.activeInHierarchy))
                {
                    // Checked every second for a minute: each active cart's x stays within 8.5 of
                    // the centre.
                    Assert.InRange(cart.transform.position.x, -8.5f, 8.5f);
                }
            }
            var clouds = Object.FindObjectsOfType<CloudGenerator>().Single().transform;
            for (var i = 0; i < clouds.childCount; i++)
            {
                if (clouds.GetChild(i).gameObject.activeSelf)
                {
                    // Active clouds may overshoot MaxX by at most 0.1.
                    Assert.True(clouds.GetChild(i).localPosition.x <= clouds.GetComponent<CloudGenerator>().MaxX + 0.1f);
                }
            }
            // The size follows the aspect ratio: a 1920 by 1080 screen gives 1080 / 1920 × 490 =
            // 275.625, compared to 3 decimals.
            Assert.Equal(Screen.height / (float)Screen.width * 490f, Camera.main.orthographicSize, 3);
        }
    }
}
