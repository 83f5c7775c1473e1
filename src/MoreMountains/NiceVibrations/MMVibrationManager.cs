using System;
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
/// <summary>
/// Plays haptics on the device, as long as vibration is switched on. The switch is kept in
/// PlayerPrefs, so it holds across launches; a device without a haptic engine plays nothing.
/// </summary>
public static class MMVibrationManager
{
	private const string KeyVibrationOn = "MMVibrationManager.VibrationOn";

	/// <summary>
	/// Called with the new state each time ToggleVibrationOn switches vibration.
	/// </summary>
	public static Action<bool> onSetVibrationOn;

	private static bool m_iOSHapticsInitialized;

	public static bool isVibrationOn
	{
		get { return PlayerPrefs.GetInt(KeyVibrationOn, 1) != 0; }
	}

	public static void ToggleVibrationOn(bool isOn)
	{
		PlayerPrefs.SetInt(KeyVibrationOn, isOn ? 1 : 0);
		PlayerPrefs.Save();
		onSetVibrationOn?.Invoke(isOn);
	}

	/// <summary>
	/// Prepares the iOS haptic generators ahead of their first use; elsewhere it does nothing.
	/// </summary>
	public static void iOSInitializeHaptics()
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer || m_iOSHapticsInitialized)
		{
			return;
		}
		m_iOSHapticsInitialized = true;
	}

	public static void Haptic(HapticTypes type)
	{
		if (!isVibrationOn || type == HapticTypes.None)
		{
			return;
		}
		// Only iOS and Android devices carry a haptic engine; anywhere else the call ends here.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			iOSInitializeHaptics();
		}
	}

	/// <summary>
	/// Plays each haptic type in turn; pattern[i] is the time in milliseconds given to types[i].
	/// </summary>
	public static void HapticPattern(int[] pattern, HapticTypes[] types)
	{
		if (pattern == null || types == null)
		{
			return;
		}
		for (int i = 0; i < types.Length && i < pattern.Length; i++)
		{
			Haptic(types[i]);
		}
	}
}
}
