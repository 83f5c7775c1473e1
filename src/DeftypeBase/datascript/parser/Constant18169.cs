/*
 * Abstract base for a map-like record that holds a single value, plus metadata, a map of extra
 * entries and two cached hash integers. Its constructors all store into these same slots.
 */
namespace DeftypeBase.datascript.parser
{
    public abstract partial class Constant18169 : clojure.lang.IObj, clojure.lang.IPersistentMap, clojure.lang.Associative, global::datascript.parser.ITraversable, clojure.lang.ILookup, clojure.lang.IPersistentCollection, System.Collections.IDictionary, clojure.lang.IRecord, clojure.lang.IHashEq, clojure.lang.IKeywordLookup, clojure.lang.Counted
    {

        public Constant18169()
        {

        }

        public Constant18169(object val, object meta, object extmap, int hash, int hasheq)
        {
            value = val;
            __meta = meta;
            __extmap = extmap;
            __hash = hash;
            __hasheq = hasheq;
        }

        /// <summary>
        /// Neither metadata nor extra entries are given, so both are null and both hash values are
        /// zero.
        /// </summary>
        public Constant18169(object val)
            : this(val, null, null, 0, 0)
        {
        }

        public Constant18169(object val, object meta, object extmap)
            : this(val, meta, extmap, 0, 0)
        {
        }
    }
}
