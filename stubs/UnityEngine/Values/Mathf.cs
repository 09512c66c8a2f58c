// Stand-in for UnityEngine.Mathf (Unity's float math helpers).
using System;

namespace UnityEngine
{
    /// <summary>Float math helpers with Unity's names.</summary>
    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);
        public const float Rad2Deg = (float)(180.0 / Math.PI);

        /// <summary>The smallest positive float, as Unity's Mathf.Epsilon.</summary>
        public static readonly float Epsilon = float.Epsilon;

        public static int Abs(int value) => Math.Abs(value);

        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;

        /// <summary>Interpolates from a to b with t clamped to [0, 1].</summary>
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }
}
