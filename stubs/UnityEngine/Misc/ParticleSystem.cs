// Stand-in for UnityEngine.ParticleSystem (a particle effect). No particles are simulated; only
// whether the effect was started and stopped is kept.
namespace UnityEngine
{
    /// <summary>A particle effect that is played and stopped.</summary>
    public sealed class ParticleSystem : Component
    {
        /// <summary>True between Play and Stop.</summary>
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }
}
