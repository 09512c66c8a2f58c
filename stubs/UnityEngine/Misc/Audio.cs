// Stand-in for UnityEngine.AudioSource (a sound player). There is no audio device: playing
// starts nothing and the source never reports that it is playing.
namespace UnityEngine
{
    /// <summary>Plays sound clips (silently: no audio device).</summary>
    public sealed class AudioSource : Behaviour
    {
        private float volumeValue = 1f;

        public AudioClip clip { get; set; }

        /// <summary>Volume, clamped to [0, 1] as Unity does.</summary>
        public float volume
        {
            get => volumeValue;
            set => volumeValue = Mathf.Clamp01(value);
        }

        public bool loop { get; set; }

        /// <summary>Always false: without an audio device no clip is playing.</summary>
        public bool isPlaying => false;

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }
}
