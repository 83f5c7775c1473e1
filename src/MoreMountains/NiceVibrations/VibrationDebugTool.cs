/*
 * Parses a debug string such as "h,100 l,50" into parallel haptic-type and integer arrays.
 */
using System;
using System.Collections.Generic;
using MoreMountains.NiceVibrations;
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
public static class VibrationDebugTool
{
	public static VibrationData Deserialization(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return null;
		}
		List<int> pList = new List<int>();
		List<HapticTypes> hList = new List<HapticTypes>();
		VibrationData data = new VibrationData();
		try
		{
			TypeUtility.ForEach(str.Trim().Split(' '), delegate(string p)
			{
				string[] array = p.Trim().Split(',');
				hList.Add(Str2HapticType(array[0]));
				// A token without a comma, or with a non-integer value, throws; the whole string
				// then yields null.
				pList.Add(int.Parse(array[1]));
			});
			data.Patterns = pList.ToArray();
			data.HapticTypeses = hList.ToArray();
		}
		catch (Exception ex)
		{
			DebugWrapper.LogException(ex);
			return null;
		}
		return data;
	}

	private static HapticTypes Str2HapticType(string str)
	{
		switch (str)
		{
		case "n":
			return HapticTypes.None;
		case "s":
			return HapticTypes.Selection;
		case "l":
			return HapticTypes.LightImpact;
		case "m":
			return HapticTypes.MediumImpact;
		case "h":
			return HapticTypes.HeavyImpact;
		default:
			// Any unrecognised letter falls back to MediumImpact and does not fail.
			return HapticTypes.MediumImpact;
		}
	}
}
}
