/*
 * Serializable pairing of a ThemeType key with a bool flag.
 */
using System;
using UnityEngine;

namespace Components
{
	[Serializable]
	public class ThemeActiveConfig: SerializableKeyValue<ThemeType, bool>
	{
		
	}
}
