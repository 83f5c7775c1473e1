/*
 * Abstract record base that stores a symbol together with metadata, an extension map and two
 * cached hash values; the shorter constructors leave metadata and extension map null and both
 * hashes 0.
 */
#pragma warning disable 1591
#pragma warning disable 109
using System.Collections;

using clojure.lang;

namespace DeftypeBase.datascript.parser{
public abstract partial class PlainSymbol18223 : IObj,IPersistentMap,Associative,global::datascript.parser.ITraversable,ILookup,IPersistentCollection,System.Collections.IDictionary,IRecord,IHashEq,IKeywordLookup,Counted{
public PlainSymbol18223(){
}



public PlainSymbol18223(object symbol, object meta, object extmap, int hash, int hasheq){
this.symbol = symbol;
__meta = meta;
__extmap = extmap;
__hash = hash;
__hasheq = hasheq;
}


public PlainSymbol18223(object symbol):this(symbol, null, null, 0, 0){
}


public PlainSymbol18223(object symbol, object meta, object extmap):this(symbol, meta, extmap, 0, 0){
}
}
}
