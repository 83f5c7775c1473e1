/*
 * Maps each key to a list of values and exposes totals and emptiness across all lists. Keys can
 * remain with empty lists after removals or reads, so ContainsKey and IsEmpty count only non-empty
 * lists.
 */
using System.Collections;
using System.Collections.Generic;

namespace Components {
	public class MultiHashMap<TKey, TValue> : IEnumerable<KeyValuePair<TKey, List<TValue>>> {
		Dictionary<TKey, List<TValue>> dict = new Dictionary<TKey, List<TValue>>();

		public void Add(TKey key, TValue value)
		{
			List<TValue> values;
			if (dict.TryGetValue (key, out values)) {
				values.Add (value);
				return;
			}
			values = new List<TValue> () { value };
			dict [key] = values;
		}

		public void Remove(TKey key, TValue value)
		{
			List<TValue> values;
			if (dict.TryGetValue (key, out values)) {
				// Removes only the first equal value. The key stays, even when its list becomes
				// empty.
				values.Remove (value);
			}
		}

		public List<TValue> this[TKey key] {
			// Reading a missing key inserts an empty list for it. The returned list is the stored
			// one, so callers can add to it in place.
			get {
				List<TValue> values;
				if (!dict.TryGetValue (key, out values)) {
					values = new List<TValue> ();
					dict [key] = values;
				}
				return values ?? new List<TValue>() {};
			}
		}

		/// <summary>
		/// Sums list lengths on each call. For example, {a:[1,2], b:[]} gives 2.
		/// </summary>
		public int Count {
			get {
				int count = 0;
				foreach (var v in dict.Values) {
					count += v.Count;
				}
				return count;
			}
		}

		public bool IsEmpty {
			get {
				foreach (var v in dict.Values) {
					if (v.Count > 0)
						return false;
				}
				return true;
			}
		}

		public IEnumerable<TKey> Keys {
			get {
				return dict.Keys;
			}
		}

		public bool ContainsKey(TKey key)
		{
			return dict.ContainsKey (key) && dict[key].Count > 0;
		}

		public IEnumerator<KeyValuePair<TKey, List<TValue>>> GetEnumerator()
		{
			return dict.GetEnumerator ();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return dict.GetEnumerator ();
		}
	}
}
