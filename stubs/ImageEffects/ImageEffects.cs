// Stand-in for Unity's standard image effects (UnityStandardAssets.ImageEffects): settings only, nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class VignetteAndChromaticAberration : MonoBehaviour
    {
        public float axialAberration;
        public float blurDistance;
    }

    public class NoiseAndGrain : MonoBehaviour
    {
        public float intensityMultiplier;
    }
}
