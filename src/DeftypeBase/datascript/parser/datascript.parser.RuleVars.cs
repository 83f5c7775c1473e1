/*
 * Defines the abstract base for a RuleVars record that holds two positional values, required and
 * free, along with metadata, an extension map and two cached hash slots. Every map, dictionary,
 * lookup and traversal member is abstract, so a concrete subclass supplies lookup, association,
 * counting and the _collect, _collect_vars and _postwalk walks. The base fixes only the
 * constructor shapes and the stored state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using clojure.lang;
using RT = clojure.lang.RT;
using Util = clojure.lang.Util;
using Symbol = clojure.lang.Symbol;
using Keyword = clojure.lang.Keyword;

namespace DeftypeBase.datascript.parser
{
	public abstract partial class RuleVars18333 : IObj, IPersistentMap, Associative, global::datascript.parser.ITraversable, ILookup, IPersistentCollection, IDictionary, IRecord, IHashEq, IKeywordLookup, Counted
	{
		public RuleVars18333()
		{
		}

		/// <summary>
		/// Full constructor: stores all six values as given. The shorter overloads funnel into it
		/// and pass 0 for both hash slots.
		/// </summary>
		public RuleVars18333(object required, object free, object meta, object extmap, int __hash, int __hasheq)
		{
			this.@required = required;
			this.@free = free;
			this.__meta = meta;
			this.__extmap = extmap;
			this.__hash = __hash;
			this.__hasheq = __hasheq;
		}

		/// <summary>
		/// Positional form used when only the two record fields are known: no metadata, no
		/// extension map, and both hash slots 0.
		/// </summary>
		public RuleVars18333(object required, object free)
			:this(required, free, null, null, 0, 0)
		{
		}

		/// <summary>
		/// Keeps the supplied metadata and extension map but resets both cached hashes to 0.
		/// </summary>
		public RuleVars18333(object required, object free, object meta, object extmap)
			: this(required, free, meta, extmap, 0, 0)
		{
		}

		public abstract object _collect(object pred, object acc);

		public abstract object _collect_vars(object acc);

		public abstract object _postwalk(object f);

		public abstract int hasheq();

		public abstract IObj withMeta(IPersistentMap meta);

		public abstract object valAt(object k);

		public abstract object valAt(object k, object notfound);

		public abstract ILookupThunk getLookupThunk(Keyword k);

		public abstract IPersistentMap assoc(object k, object v);

		public abstract IPersistentMap assocEx(object k, object v);

		public abstract IPersistentMap without(object k);

		public abstract IPersistentMap cons(object e);

		public abstract int count();

		public abstract bool containsKey(object k);

		public abstract IMapEntry entryAt(object k);

		public abstract Associative __n77536572fc9374cb69fa8abc(object k, object v);

		public abstract int __n20a53669221d11b288f57f31();

		public abstract int __n77fa677c738996e0b44f6860();

		public abstract IPersistentCollection __n8d224d60d5796532031a7381(object obj);

		public abstract IPersistentCollection empty();

		public abstract bool equiv(object o);

		public abstract object this[object key]
		{
			get;
			set;
		}

		public abstract ICollection Keys
		{
			get;
		}

		public abstract ICollection Values
		{
			get;
		}

		public abstract bool Contains(object k);

		public abstract void Add(object key, object val);

		public abstract void Clear();

		public abstract bool IsReadOnly
		{
			get;
		}

		public abstract bool IsFixedSize
		{
			get;
		}

		public abstract IDictionaryEnumerator GetEnumerator();

		public abstract void Remove(object key);
	}
}
