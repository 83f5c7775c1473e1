/*
 * Abstract base that stores one value `x`, metadata, an extension map and two cached hash slots.
 * Every constructor ends up in the five-argument one, and the shorter overloads pass zero for both
 * hash slots.
 */
using clojure.lang;

namespace DeftypeBase.datascript.test.db
{
    public abstract partial class HashBeef22878 : Associative, IPersistentMap, ILookup, IObj, IPersistentCollection, System.Collections.IDictionary, IHashEq, IRecord, IKeywordLookup, Counted
    {
        public HashBeef22878()
        {
        }
        
        public HashBeef22878(object x, object __meta, object __extmap, int __hash, int __hasheq)
        {
            this.x = x;
            this.__meta = __meta;
            this.__extmap = __extmap;
            this.__hash = __hash;
            this.__hasheq = __hasheq;
        }

        public HashBeef22878(object x) : this(x, null, null, 0, 0)
        {
        }
        
        public HashBeef22878(object x, object __meta, object __extmap) : this(x, __meta, __extmap, 0, 0)
        {
        }
    }
}
