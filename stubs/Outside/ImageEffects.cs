// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects):
// the camera's noise-and-scratches effect, a Behaviour that is switched on and off. Nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
    public class NoiseAndScratches : UnityEngine.MonoBehaviour
    {
    }
}
