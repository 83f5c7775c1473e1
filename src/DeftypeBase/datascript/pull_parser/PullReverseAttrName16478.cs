/*
 * Base constructors for a record that holds an attr value, an rattr value, metadata, an extension
 * map and two cached hash ints. The shorter overloads chain into the six-argument one and fill any
 * missing part with null or 0.
 */
using System.Collections;
using clojure.lang;
using DeftypeBase.datascript.pull_parser;
using datascript.pull_parser;

namespace DeftypeBase.datascript.pull_parser
{
	public abstract partial class PullReverseAttrName16478 : IObj, IPersistentMap, Associative, ILookup, IPullSpecComponent, IPersistentCollection, IDictionary, IRecord, IHashEq, IKeywordLookup, Counted
	{
		public PullReverseAttrName16478()
		{
		}

		public PullReverseAttrName16478(object attrValue, object rattrValue, object meta, object extmap, int hash, int hasheq)
		{
            attr = attrValue;
			rattr = rattrValue;
			__meta = meta;
			__extmap = extmap;
			__hash = hash;
			__hasheq = hasheq;
		}

		/// <summary>
		/// Builds a bare instance: null metadata, no extension map and both hash slots set to 0.
		/// </summary>
		public PullReverseAttrName16478(object attrValue, object rattrValue)
			: this(attrValue, rattrValue, null, null, 0, 0)
		{
		}

        public PullReverseAttrName16478(object attrValue, object rattrValue, object meta, object extmap)
			: this(attrValue, rattrValue, meta, extmap, 0, 0)
		{
		}
	}
}
