/*
 * Platform hooks that here do nothing or return empty strings. It also builds a device description
 * string from SystemInfo once and caches it in a static field.
 */
using System;
using UnityEngine;
using System.Text;

public class SystemAPI
{
    private const string csDeviceInfoSeparator = "__";
	private static string _deviceInfos_cache;

	public static void Vibrate()
	{
	}

	public static string getClipBoard()
	{
		return string.Empty;
	}

	public static void setClipBoard(string content)
	{
	}

	public static string getLaunchUrl()
	{
		return string.Empty;
	}

	public static string getDeviceInfos()
	{
		// Built on the first call only; later calls return the cached string.
		if(_deviceInfos_cache == null)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(SystemInfo.operatingSystem);
			sb.Append(csDeviceInfoSeparator);
			sb.Append(SystemInfo.deviceModel);
			sb.Append(csDeviceInfoSeparator);
			sb.Append (SystemInfo.processorType);
			sb.Append(csDeviceInfoSeparator);
			sb.Append(SystemInfo.systemMemorySize);
			sb.Append("M");
			sb.Append(csDeviceInfoSeparator);
			sb.Append(SystemInfo.graphicsDeviceName);
			sb.Append(csDeviceInfoSeparator);
			sb.Append(SystemInfo.graphicsMemorySize);
			sb.Append("M");
			sb.Append(csDeviceInfoSeparator);
			sb.Append(SystemInfo.deviceUniqueIdentifier);
			// Spaces are stripped from the whole string, giving the shape
			// OS__model__cpu__4096M__gpu__1024M__id, with memory sizes in megabytes.
			_deviceInfos_cache = sb.ToString ().Replace(" ", "");
		}

		return _deviceInfos_cache;
	}
}
