/*
 * Animation-event hooks that each trigger one preset haptic impact through MMVibrationManager.
 */
using MoreMountains.NiceVibrations;
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
public class VibrationAnimationEvent : MonoBehaviour
{
	public void HeavyImpact()
	{
		MMVibrationManager.Haptic(HapticTypes.HeavyImpact);
	}

	public void MediumImpact()
	{
		MMVibrationManager.Haptic(HapticTypes.MediumImpact);
	}

	public void LightImpact()
	{
		MMVibrationManager.Haptic(HapticTypes.LightImpact);
	}
}
}
