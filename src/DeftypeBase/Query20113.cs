/*
 * Declares an abstract base for a parsed query record that holds qfind, qwith, qin and qwhere,
 * along with metadata, an extension map and two cached hash values. The shorter constructors chain
 * to the eight-argument one.
 */
namespace DeftypeBase {
namespace datascript.parser {
#region Deftype



public abstract partial class Query20113 : clojure.lang.IObj, clojure.lang.IPersistentMap, clojure.lang.Associative, global::datascript.parser.ITraversable, clojure.lang.ILookup, clojure.lang.IPersistentCollection, System.Collections.IDictionary, clojure.lang.IRecord, clojure.lang.IHashEq, clojure.lang.IKeywordLookup, clojure.lang.Counted
{
public object qfind;
public object qwith;
public object qin;
public object qwhere;
public object __meta;
public object __extmap;
public int __hash;
public int __hasheq;


public Query20113() : base()
{
}

public Query20113(object qfind,object qwith,object qin,object qwhere,object meta,object extmap,int hash,int hasheq) : this()
{
this.qfind = qfind;
this.qwith = qwith;
this.qin = qin;
this.qwhere = qwhere;
__meta = meta;
__extmap = extmap;
__hash = hash;
__hasheq = hasheq;
}

/// <summary>
/// This form and the six-argument one below pass zero for both hash fields, and this one also
/// passes null for metadata and the extension map.
/// </summary>
public Query20113(object qfind,object qwith,object qin,object qwhere) : this(qfind,qwith,qin,qwhere,null,null,0,0)
{
}

public Query20113(object qfind,object qwith,object qin,object qwhere,object meta,object extmap) : this(qfind,qwith,qin,qwhere,meta,extmap,0,0)
{
}
}


#endregion
}
}
