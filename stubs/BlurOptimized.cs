// Stand-in for the standard assets' blur screen effect: there is no screen, so only the enabled flag
// that the camera sets is kept.
namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : UnityEngine.MonoBehaviour
	{
	}
}
