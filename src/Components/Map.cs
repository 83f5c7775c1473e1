/*
 * Wraps a Dictionary with a forgiving API. Reading a missing key returns default instead of
 * throwing, and Assoc, Dissoc and Clear return the map so calls can be chained. The extension
 * methods build get-or-create and read-modify-write on top of these.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CheerNow;
using cfg.file.item;
using Common;
using Components;
using Components.Assets;
using Components.DataCenter;
using Components.UI.Modeling;
using Components.UI.Paging;
using GameBase;
using PokerGames.Common.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Components {
	public class Map<TKey, TValue> {
		/// <summary>
		/// There is no setter. Writes go through Assoc, which inserts or overwrites.
		/// </summary>
		public TValue this [TKey key] {
			get {
				if (!ContainsKey (key))
					return default(TValue);
				return map [key];
			}
		}

		public bool ContainsKey(TKey key) {
			return map.ContainsKey(key);
		}
		public Map<TKey, TValue> Assoc(TKey key, TValue value) {
			if (ContainsKey (key))
				map [key] = value;
			else
				map.Add (key, value);
			return this;
		}

		public Map<TKey, TValue> Dissoc(TKey key) {
			if (ContainsKey (key))
				map.Remove (key);
			return this;
		}

		public IEnumerable<TKey> Keys {
			get { return map.Keys; }
		}
		public IEnumerable<TValue> Values {
			get { return map.Values; }
		}
		public IEnumerable<KeyValuePair<TKey, TValue>> KeyValues {
			get { return map; }
		}

		public Map<TKey, TValue> Clear()
		{
			map.Clear ();
			return this;
		}

		Dictionary<TKey, TValue> map = new Dictionary<TKey, TValue>();
	}

	public static class MapGenericExtend {
		/// <summary>
		/// A null map returns default. A missing or null entry is replaced by a new TValue, which
		/// is stored and returned, so later reads see the same object.
		/// </summary>
		public static TValue GetOrNew<TKey, TValue>(this Map<TKey, TValue> map, TKey key) where TValue: new() {
			if (null == map)
				return default(TValue);
			TValue obj = map[key];
			if (null == obj)
			{
				obj = new TValue ();
				map.Assoc (key, obj);
			}
			return obj;
		}

		/// <summary>
		/// The updater gets default for a missing key, and its result is always stored, even when
		/// that result is default.
		/// </summary>
		public static Map<TKey, TValue> Update<TKey, TValue>(this Map<TKey, TValue> map, TKey key, Func<TValue, TValue> updater)
		{
			var oldValue = map [key];
			var newValue = updater (oldValue);
			map.Assoc (key, newValue);
			return map;
		}
	}
}
