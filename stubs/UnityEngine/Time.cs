// Stand-in for UnityEngine.Time: the frame clock. Every frame lasts a fixed 0.05 s of unscaled
// time, so waits and tweens finish by running frames.
namespace UnityEngine
{
    /// <summary>The frame clock.</summary>
    public static class Time
    {
        /// <summary>Unscaled length of one frame, in seconds.</summary>
        internal const float FrameLength = 0.05f;

        static float timeScaleField = 1f;

        // Kept in double so that many frames add up without drift.
        static double timeField;
        static double unscaledTimeField;

        /// <summary>Game time of the current frame (scaled by timeScale).</summary>
        public static float time => (float)timeField;

        public static float unscaledTime => (float)unscaledTimeField;

        /// <summary>Game time the current frame took: 0.05 s times timeScale.</summary>
        public static float deltaTime => FrameLength * timeScaleField;

        public static float unscaledDeltaTime => FrameLength;

        public static float timeScale
        {
            get => timeScaleField;
            set => timeScaleField = value < 0f ? 0f : value;
        }

        public static int frameCount { get; private set; }

        /// <summary>Starts the next frame.</summary>
        internal static void Advance()
        {
            frameCount++;
            timeField += 0.05d * timeScaleField;
            unscaledTimeField += 0.05d;
        }

        internal static void Reset()
        {
            timeField = 0d;
            unscaledTimeField = 0d;
            frameCount = 0;
            timeScaleField = 1f;
        }
    }
}
