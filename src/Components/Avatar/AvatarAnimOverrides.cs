/*
 * Builds, for an enum type T, a table that maps an override-controller clip name to the pair of
 * original clip and replacement clip, then pushes that table into an AnimatorOverrideController.
 * The constructor fills the table from a random pool clip for every value of T and applies it at
 * once. Set later swaps replacements, and these take effect only after another ApplyTo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Components.Avatar
{
	/// <summary>
	/// Class to replace Animation Clips inside Animator Override Controller
	/// </summary>
	public class AvatarAnimOverrides<T> : Dictionary<string, KeyValuePair<AnimationClip, AnimationClip>> where T : struct
	{
		private string targetTypeName;

		#region Constructor

		public AvatarAnimOverrides(AnimatorOverrideController aoc, AvatarAnimPool<T> animPool) : base()
		{
			this.targetTypeName = typeof(T).Name;
			this.BuildOverrideTable(aoc, animPool);
			this.ApplyTo(aoc);
		}

		#endregion

		#region Method

		protected T[] GetEnums()
		{
			Type typeOfT = typeof(T);

			return typeOfT.IsEnum ? Enum.GetValues(typeOfT).Cast<T>().ToArray() : null;
		}

		protected void BuildOverrideTable(AnimatorOverrideController aoc, AvatarAnimPool<T> animPool)
		{
			T[] enums = GetEnums();
			var lstOverRide = new List<KeyValuePair<AnimationClip, AnimationClip>>(aoc.overridesCount);

			aoc.GetOverrides(lstOverRide);

			foreach (T enumData in enums)
			{
				try
				{
					AnimationClip[] foundedList = animPool.RandomClip(enumData, AvatarStanceGroup.Empty, null)?.Clips;

					// A value with no pool clip is skipped and gets no table entry.
					if (foundedList == null) { continue; }

					var keys = getEnumKeys(enumData);

					for (int i = 0; i < keys.Length; i++)
					{
						// Matches by the original clip's name. Pool clip i lines up with key i,
						// which for groups means Begin, Loop, End.
						var found = lstOverRide.FirstOrDefault(o => o.Key.name == keys[i]);

						var aoKvp = new KeyValuePair<AnimationClip, AnimationClip>(found.Key, foundedList[i]);
						this[keys[i]] = aoKvp;
					}
				}
				catch (NullReferenceException)
				{
					DebugWrapper.LogErrorFormat("Clip Not Found :{0}", enumData);
				}
			}
		}

		public void Set(T value, Clip clip)
		{
			string[] keys = getEnumKeys(value);
			var avaliableClips = clip.Clips;

			for (int i = 0; i < keys.Length; i++)
			{
				try
				{
					// Keeps the original clip and replaces only the replacement. The key must
					// already exist from BuildOverrideTable.
					this[keys[i]] = new KeyValuePair<AnimationClip, AnimationClip>(this[keys[i]].Key, avaliableClips[i]);
				}
				catch (KeyNotFoundException)
				{
					Debug.LogErrorFormat("Unknown key of {0}: {1}", typeof(T), keys[i]);
				}
			}
		}

		public void ApplyTo(AnimatorOverrideController aoc)
		{
			aoc.ApplyOverrides(this.Values.ToList());
		}

		private string[] getEnumKeys(T value)
		{
			string valueAsString = value.ToString();
			string[] keys;
			// Every value ending in Group maps to the same three keys, because the value name is
			// dropped. For T named AvatarGesture these are AvatarGesture-GroupBegin,
			// AvatarGesture-GroupLoop and AvatarGesture-GroupEnd, while a value Idle maps to the
			// single key AvatarGesture-Idle.
			if (valueAsString.EndsWith("Group"))
			{
				valueAsString = string.Format("{0}-Group", this.targetTypeName);
				keys = new string[] 
				{ 
					valueAsString + "Begin",
					valueAsString + "Loop",
					valueAsString + "End"
				};
			}
			else
			{
				keys = new string[] { string.Format("{0}-{1}", this.targetTypeName, valueAsString) };
			}

			return keys;
		}

		#endregion
	}
}
