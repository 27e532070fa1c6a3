// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects):
// the camera's noise-and-scratches effect, a Behaviour that is switched on and off. Nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
    public class NoiseAndScratches : UnityEngine.MonoBehaviour
    {
        public bool monochrome = true;
        public float grainIntensityMin = 0.1f, grainIntensityMax = 0.2f;
    }
}
