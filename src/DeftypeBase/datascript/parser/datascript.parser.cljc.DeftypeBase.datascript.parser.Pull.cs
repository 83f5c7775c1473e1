/*
 * Pull18787 constructors store the source, variable and pattern values together with metadata, an
 * extension map and two cached hash values. The three- and five-argument overloads chain to the
 * full constructor, defaulting metadata and the extension map to null where not given and both
 * hashes to 0. The parameterless constructor sets nothing.
 */
using clojure.lang;
using datascript.parser;
namespace DeftypeBase.datascript.parser
{
    public abstract partial class Pull18787 : IObj, IPersistentMap, Associative, ITraversable, ILookup, IPersistentCollection, System.Collections.IDictionary, IRecord, IHashEq, IKeywordLookup, Counted, IFindVars
    {
        public Pull18787()
        {
        }

        public Pull18787(object source, object variable, object pattern, object meta, object extmap, int hash, int hasheq)
        {
            this.source = source;
            this.variable = variable;
            this.pattern = pattern;
            __meta = meta;
            __extmap = extmap;
            __hash = hash;
            __hasheq = hasheq;
        }

        public Pull18787(object source, object variable, object pattern)
            : this(source, variable, pattern, null, null, 0, 0)
        {
        }

        public Pull18787(object source, object variable, object pattern, object meta, object extmap)
            : this(source, variable, pattern, meta, extmap, 0, 0)
        {
        }
    }
}
