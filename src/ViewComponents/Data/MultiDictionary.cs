using System.Collections.Generic;

namespace ViewComponents.Data
{
	/// <summary>
	/// A dictionary that holds several values under one key, in the order they were added.
	/// </summary>
	public class MultiDictionary<TKey, TValue>
	{
		private readonly Dictionary<TKey, List<TValue>> m_Dict = new Dictionary<TKey, List<TValue>>();

		public void Add(TKey key, TValue value)
		{
			List<TValue> values;
			if (!m_Dict.TryGetValue(key, out values))
			{
				values = new List<TValue>();
				m_Dict.Add(key, values);
			}
			values.Add(value);
		}

		public bool ContainsKey(TKey key)
		{
			return m_Dict.ContainsKey(key);
		}

		public IEnumerable<TKey> Keys
		{
			get { return m_Dict.Keys; }
		}

		public IEnumerable<TValue> this[TKey key]
		{
			get { return m_Dict[key]; }
		}
	}
}
