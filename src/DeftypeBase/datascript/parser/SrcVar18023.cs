/*
 * Holds the state of a record-like value with one declared field, symbol, plus metadata, a map of
 * extra entries and two cached hash codes. The shorter constructors fill metadata and extras with
 * null and both hashes with 0.
 */
using clojure.lang;

namespace DeftypeBase.datascript.parser
{
    abstract public partial class SrcVar18023 : IObj, IPersistentMap, Associative, global::datascript.parser.ITraversable, ILookup, IPersistentCollection,
                                   System.Collections.IDictionary, IRecord, IHashEq, IKeywordLookup, Counted
    {

        public SrcVar18023()
        {
        }

        /// <summary>
        /// Stores all five values as given, with no checks.
        /// </summary>
        public SrcVar18023(object symbol, object meta, object extmap, int hashCode, int hasheq)
        {
            this.symbol = symbol;
            this.__meta = meta;
            this.__extmap = extmap;
            this.__hash = hashCode;
            this.__hasheq = hasheq;
        }

        public SrcVar18023(object symbol) : this(symbol, null, null, 0, 0)
        {
        }

        public SrcVar18023(object symbol, object meta, object extmap) : this(symbol, meta, extmap, 0, 0)
        {
        }
    }
}
