/*
 * Abstract base that stores two fields, vars and clauses, along with metadata, an extension map
 * and two cached hash values. The shorter constructors pass null for metadata and the extension
 * map, and zero for both hashes.
 */
using System.Collections;
using System.Collections.Generic;
using clojure.lang;

namespace DeftypeBase.datascript.parser
{
	public abstract partial class RuleBranch19889 : IObj, IPersistentMap, Associative, global::datascript.parser.ITraversable,  ILookup,  IPersistentCollection,  IDictionary,  IRecord,  IHashEq,  IKeywordLookup,  Counted
	{
		public RuleBranch19889(){}

		public RuleBranch19889(object vars, object clauses, object meta, object extmap, int hash, int hasheq)
		{
			this.vars = vars;
			this.clauses = clauses;
			__meta = meta;
			__extmap = extmap;
			__hash = hash;
			__hasheq = hasheq;
		}

		public RuleBranch19889(object vars, object clauses):this(vars, clauses, null, null, 0, 0){}

		public RuleBranch19889(object vars, object clauses, object meta, object extmap):this(vars, clauses, meta, extmap, 0, 0){}
	}
}
