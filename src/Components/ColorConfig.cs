/*
 * Serializable pairing of a ThemeType key with a Color value.
 */
using System;
using UnityEngine;

namespace Components
{
	[Serializable]
	public class ColorConfig : SerializableKeyValue<ThemeType, Color>
	{

	}
}
