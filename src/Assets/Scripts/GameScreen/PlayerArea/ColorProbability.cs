/*
 * Inspector-serializable pairing of a colour with an integer probability.
 */
using UnityEngine;

namespace Assets.Scripts.GameScreen.PlayerArea
{
    [System.Serializable]
    internal class ColorProbability
    {
        public Color Color;
        public int Probability;
    }
}
