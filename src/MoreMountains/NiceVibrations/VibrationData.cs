/*
 * Parallel arrays of haptic types and pattern values, matched by index.
 */
using System;
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
[Serializable]
public class VibrationData
{
	public HapticTypes[] HapticTypeses;

	public int[] Patterns;
}
}
