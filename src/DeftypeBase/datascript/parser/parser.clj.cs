/*
 * Abstract map-like base type that holds a predicate's fn and args, metadata, an extension map and
 * two cached hash codes. The shorter constructors delegate to the full one and pass zero for both
 * hashes.
 */
using clojure.lang;

namespace DeftypeBase.datascript.parser
{
	public abstract partial class Predicate19294 : IObj, IPersistentMap, Associative, global::datascript.parser.ITraversable, ILookup, IPersistentCollection, System.Collections.IDictionary, IRecord, IHashEq, IKeywordLookup, Counted
	{
		public Predicate19294() { }

		public Predicate19294(object fn, object args, object meta, object extmap, int hash, int hasheq)
		{
			this.fn = fn;
			this.args = args;
			this.__meta = meta;
			this.__extmap = extmap;
			this.__hash = hash;
			this.__hasheq = hasheq;
		}

		public Predicate19294(object fn, object args) : this(fn, args, null, null, 0, 0)
		{
		}

		public Predicate19294(object fn, object args, object meta, object extmap) : this(fn, args, meta, extmap, 0, 0)
		{
		}
	}
}
