/*
 * Implements a record holding one value under the :symbol key that acts as an immutable persistent
 * map and a read-only dictionary. Any other keys live in an extension map. Lookups of :symbol are
 * answered from the field and every other key from the extension map. assoc, without, withMeta and
 * _postwalk never change this instance: they return new values, mostly built through dynamic call
 * sites whose results are cast to PlainSymbol18223. The static constructor resolves the Clojure
 * vars once, and each use reads the var's current root. The traversal hooks pass the symbol to
 * datascript.parser's collect, collect-vars-acc and postwalk functions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using clojure.lang;
using DeftypeBase.datascript.parser;
using RT = clojure.lang.RT;
using Util = clojure.lang.Util;
using Tuple = clojure.lang.Tuple;
using Var = clojure.lang.Var;
using Symbol = clojure.lang.Symbol;
using Keyword = clojure.lang.Keyword;

namespace datascript.parser
{
	[Serializable]
	public class PlainSymbol : PlainSymbol18223, IObj, IPersistentMap, Associative, ITraversable, ILookup, IPersistentCollection, IDictionary, IRecord, IHashEq, IKeywordLookup, Counted
	{
		static readonly Keyword SymbolKey;
		static readonly AFn BasisKeys;
		static readonly Var SetVar;
		static readonly Var ValsVar;
		static readonly Var KeysVar;
		static readonly Var AddVar;
		static readonly object FirstOne;
		static readonly Var CountVar;
		static readonly Var ImapConsVar;
		static readonly object SecondOne;
		static readonly Var IdenticalVar;
		static readonly Var AssocVar;
		static readonly Var ContainsVar;
		static readonly AFn BasisKeySet;
		static readonly Var DissocVar;
		static readonly Var WithMetaVar;
		static readonly Var IntoVar;
		static readonly Var NotEmptyVar;
		static readonly AFn EnumeratedKeys;
		static readonly Var SeqVar;
		static readonly Var ConcatVar;
		static readonly Var NotVar;
		static readonly Var BooleanVar;
		static readonly Var ClassVar;
		static readonly Var EqualsVar;
		static readonly Var StrVar;
		static readonly object ThirdOne;
		static readonly Var GetVar;
		static readonly Var ZeroVar;
		static readonly Var IntVar;
		static readonly Var BitXorVar;
		static readonly object HashSeed;
		static readonly Var PostwalkVar;
		static readonly Var MetaVar;
		static readonly Var CollectVar;
		static readonly Var CollectVarsAccVar;

		/// <summary>
		/// Resolves every var and keyword once per type. Calls later use getRawRoot, so they see
		/// the root binding current at the time of the call.
		/// </summary>
		static PlainSymbol()
		{
			SymbolKey = RT.keyword(null, "symbol");
			BasisKeys = (AFn)Tuple.create(RT.keyword(null, "symbol"));
			SetVar = RT.@var("clojure.core", "set");
			ValsVar = RT.@var("clojure.core", "vals");
			KeysVar = RT.@var("clojure.core", "keys");
			AddVar = RT.@var("clojure.core", "+");
			FirstOne = 1;
			CountVar = RT.@var("clojure.core", "count");
			ImapConsVar = RT.@var("clojure.core", "imap-cons");
			SecondOne = 1;
			IdenticalVar = RT.@var("clojure.core", "identical?");
			AssocVar = RT.@var("clojure.core", "assoc");
			ContainsVar = RT.@var("clojure.core", "contains?");
			BasisKeySet = (AFn)PersistentHashSet.create(new object[] { RT.keyword(null, "symbol") });
			DissocVar = RT.@var("clojure.core", "dissoc");
			WithMetaVar = RT.@var("clojure.core", "with-meta");
			IntoVar = RT.@var("clojure.core", "into");
			NotEmptyVar = RT.@var("clojure.core", "not-empty");
			EnumeratedKeys = (AFn)Tuple.create(RT.keyword(null, "symbol"));
			SeqVar = RT.@var("clojure.core", "seq");
			ConcatVar = RT.@var("clojure.core", "concat");
			NotVar = RT.@var("clojure.core", "not");
			BooleanVar = RT.@var("clojure.core", "boolean");
			ClassVar = RT.@var("clojure.core", "class");
			EqualsVar = RT.@var("clojure.core", "=");
			StrVar = RT.@var("clojure.core", "str");
			ThirdOne = 1;
			GetVar = RT.@var("clojure.core", "get");
			ZeroVar = RT.@var("clojure.core", "zero?");
			IntVar = RT.@var("clojure.core", "int");
			BitXorVar = RT.@var("clojure.core", "bit-xor");
			HashSeed = 1019140432;
			PostwalkVar = RT.@var("datascript.parser", "postwalk");
			MetaVar = RT.@var("clojure.core", "meta");
			CollectVar = RT.@var("datascript.parser", "collect");
			CollectVarsAccVar = RT.@var("datascript.parser", "collect-vars-acc");
		}

		public PlainSymbol(object symbol, object meta, object extmap, int __hash, int __hasheq)
			: base(symbol, meta, extmap, __hash, __hasheq)
		{
		}

		public PlainSymbol(object symbol)
			: this(symbol, null, null, 0, 0)
		{
		}

		public PlainSymbol(object symbol, object meta, object extmap)
			: this(symbol, meta, extmap, 0, 0)
		{
		}

		public new static IPersistentVector getBasis()
		{
			return Tuple.create(Symbol.intern(null, "symbol"));
		}

		/// <summary>
		/// Map-based factory: takes :symbol out of vals and keeps the rest as the extension map.
		/// For example, {:symbol ?x :k 1} gives symbol ?x and extmap {:k 1}, while {:symbol ?x}
		/// leaves the extension map as whatever RT.seqOrElse yields for an empty map.
		/// </summary>
		public static PlainSymbol create(IPersistentMap vals)
		{
			Keyword key;
			var symbol = ((ILookup)vals).valAt(key = Keyword.intern("symbol"), null);
			vals = vals.without(key);
			var extmap = RT.seqOrElse(vals);
			return new PlainSymbol(symbol, null, extmap, 0, 0);
		}

		public override object _collect_vars(object acc)
		{
			// Passes only the stored symbol with the accumulator, so entries in the extension map
			// take no part in variable collection.
			return ((IFn)CollectVarsAccVar.getRawRoot()).invoke(acc, this.symbol);
		}

		public override object _collect(Object pred, object acc)
		{
			return ((IFn)CollectVar.getRawRoot()).invoke(pred, this.symbol, acc);
		}

		/// <summary>
		/// Post-walks only the symbol with f and builds a new record from that single value.
		/// Metadata from this record is then reattached if it is truthy (non-null and not false).
		/// Nothing from the extension map is passed to the new record.
		/// </summary>
		public override Object _postwalk(Object f)
		{
			var walked = __interop_ctor_18238(typeof(PlainSymbol), ((IFn)PostwalkVar.getRawRoot()).invoke(this.symbol, f));

			object metadata = ((IFn)MetaVar.getRawRoot()).invoke(this);
			object result;
			// Clojure truthiness: only null and boolean false count as absent metadata.
			if (metadata != null && (!(metadata is bool) || (bool)metadata))
			{
				result = ((IFn)WithMetaVar.getRawRoot()).invoke(walked, metadata);
			}
			else
				result = walked;
			return result;

		}

/// <summary>
/// Invokes the first shared dynamic call site with the record type and the walked symbol, casting
/// the result to PlainSymbol18223.
/// </summary>
public static PlainSymbol18223 __interop_ctor_18238(Type t, object symbol)
{
    var site = __InternalDynamicExpressionInits_18237.sf0;
    var target = site.Target;
    return (PlainSymbol18223)target(site, t, symbol);
}
public override bool Equals(object obj)
{
    // Compares as a map, so equality follows key/value contents against any map rather than the
    // concrete type.
    return APersistentMap.mapEquals(this, obj);
}

public override IPersistentMap meta()
{
    return (IPersistentMap)this.__meta;
}

public override IObj withMeta(IPersistentMap meta)
{
    // Passes the current symbol, extension map and both cached hashes unchanged, swapping only the
    // metadata.
    return (IObj)__interop_ctor_18239(typeof(PlainSymbol), symbol, meta, __extmap, __hash, __hasheq);

}

public static PlainSymbol18223 __interop_ctor_18239(Type t, object symbol, object meta, object extmap, int __hash, int __hasheq)
{
    var site = __InternalDynamicExpressionInits_18237.sf1;
    var target = site.Target;
    return (PlainSymbol18223)target(site, t, symbol, meta, extmap, __hash, __hasheq);
}

public override object valAt(object k)
{
    return valAt(k, null);
}

public override object valAt(object k, object notfound)
{
    // Dispatches first on the key's hash, then confirms by reference identity with SymbolKey. A
    // key that matches the case value but is not that keyword, or any other key, falls through to
    // the extension map with notfound as the default.
    switch (Util.hash(k))
        {
        case -655727973:
           {
	if (k == (object)SymbolKey)
            return symbol;

				break;
           }
        }

    return RT.get(__extmap, k, notfound);
}

public override ILookupThunk getLookupThunk(Keyword k)
{
    // Only :symbol gets a thunk, built with this record's class. Every other keyword returns null.
    object gclass = (object)((IFn)ClassVar.getRawRoot()).invoke(this);
    object key = k;
    switch (Util.hash(key))
        {
        case -655727973:
           {
	if (key == (object)SymbolKey)

            return (ILookupThunk)new SymbolLookupThunk((IPersistentMap)null, gclass);

				break;
           }
        }

    return null;
}

public override int count()
{
    // One for the fixed :symbol entry plus the extension map's count. An extension map of two
    // entries gives 3, and a null one counts as 0, giving 1.
    return RT.intCast(Numbers.add(1L, (long)RT.count(this.__extmap)));
}

public override IPersistentCollection empty()
{
    // A record cannot exist without its field, so requesting an empty instance always throws.
    throw new System.InvalidOperationException((string)((IFn)StrVar.getRawRoot()).invoke("Can't create empty: ", "datascript.parser.PlainSymbol"));
}

public override IPersistentMap cons(object entry)
{
    return (IPersistentMap)((IFn)ImapConsVar).invoke(this, entry);
}

public override IMapEntry entryAt(object k)
{
    // Uses this record as the not-found sentinel, so a key stored with a null value still yields
    // an entry, while a truly absent key yields null.
    object v = valAt(k, this);
    return (IMapEntry) (Util.identical(this, v) ? null : MapEntry.create(k, v));
}

public override ISeq seq()
{
    // Emits the :symbol entry first, then the extension map's entries in their own order.
    return (ISeq)((IFn)SeqVar.getRawRoot()).invoke(((IFn)ConcatVar.getRawRoot()).invoke(Tuple.create(MapEntry.create(SymbolKey, symbol)), __extmap));
}

public override IEnumerator<IMapEntry> __n340d4d2c9f7d68221693fc07()
{
    // Enumerates EnumeratedKeys from the record, then continues through the extension map's
    // iterator.
    return (IEnumerator<IMapEntry>)(object)new RecordEnumerable(this, (IPersistentVector)EnumeratedKeys, (IEnumerator)RT.iter(__extmap)).GetEnumerator();
}
public override IPersistentMap assoc(object k, object v)
{
    // The keyword is interned, so reference identity is enough to recognise :symbol here.
    var identical = ((IFn)IdenticalVar.getRawRoot()).invoke(SymbolKey, k);
    bool isBasisKey = identical != null &&   (!(identical is bool) || (bool) identical)  ;
    // Setting :symbol replaces the field and keeps metadata and extension map. Any other key is
    // assoc'd into the extension map, keeping the current symbol and metadata.
    return (IPersistentMap)(isBasisKey ? __interop_ctor_18240(typeof(PlainSymbol), v, __meta, __extmap) : __interop_ctor_18241(typeof(PlainSymbol), symbol, __meta, ((IFn)AssocVar.getRawRoot()).invoke(__extmap, k, v)));
}

public static PlainSymbol18223 __interop_ctor_18240(Type t, object symbol, object meta, object extmap)
{
    var site = __InternalDynamicExpressionInits_18237.sf2;
    var target = site.Target;
    return (PlainSymbol18223)target(site, t, symbol, meta, extmap);
}

public static PlainSymbol18223 __interop_ctor_18241(Type t, object symbol, object meta, object extmap)
{
    var site = __InternalDynamicExpressionInits_18237.sf3;
    var target = site.Target;
    return (PlainSymbol18223)target(site, t, symbol, meta, extmap);
}

public override IPersistentMap assocEx(object k, object v)
{
    // Unlike assoc, refuses to overwrite: any key for which containsKey is true throws before
    // assoc runs.
    if (@containsKey(k))
        throw new Exception("Key already present");
    return this.assoc(k, v);
}

public override IPersistentMap without(object k)
{
    var contained = ((IFn)ContainsVar.getRawRoot()).invoke(BasisKeySet, k);
    bool isBasisKey =  contained != null &&   (!(contained is bool) || (bool) contained)  ;
    // Removing :symbol converts the record into a plain persistent map carrying the same metadata
    // and then dissocs the key, so the result is no longer a PlainSymbol. Removing any other key
    // dissocs it from the extension map, and not-empty turns an emptied map into null.
    return (IPersistentMap)(isBasisKey ? (object)((IFn)DissocVar.getRawRoot()).invoke(((IFn)WithMetaVar.getRawRoot()).invoke(((IFn)IntoVar.getRawRoot()).invoke(PersistentArrayMap.EMPTY, this),this.__meta), k) : __interop_ctor_18242(typeof(PlainSymbol), symbol, (object)this.__meta , ((IFn)NotEmptyVar.getRawRoot()).invoke(((IFn)DissocVar.getRawRoot()).invoke(this.__extmap, k))));
}

public static PlainSymbol18223 __interop_ctor_18242(Type t, object symbol, object meta, object extmap)
{
    var site = __InternalDynamicExpressionInits_18237.sf4;
    var target = site.Target;
    return (PlainSymbol18223)target(site, t, symbol, meta, extmap);
}

			/// <summary>
			/// Same branching as assoc, with the result typed as Associative.
			/// </summary>
			public override Associative __n91bdb72e71ba818ea9b6e136(object k, object v)
			{
    var identical = ((IFn)IdenticalVar.getRawRoot()).invoke(SymbolKey, k);
    bool isBasisKey = identical != null &&   (!(identical is bool) || (bool) identical)  ;
    return (Associative)(isBasisKey ? __interop_ctor_18243(typeof(PlainSymbol), v, __meta, __extmap) : __interop_ctor_18244(typeof(PlainSymbol), symbol, __meta, ((IFn)AssocVar.getRawRoot()).invoke(__extmap, k, v)));
			}

public static PlainSymbol18223 __interop_ctor_18243(Type t, object symbol, object meta, object extmap)
{
    var site = __InternalDynamicExpressionInits_18237.sf5;
    var target = site.Target;
    return (PlainSymbol18223)target(site, t, symbol, meta, extmap);
}

public static PlainSymbol18223 __interop_ctor_18244(Type t, object symbol, object meta, object extmap)
{
    var site = __InternalDynamicExpressionInits_18237.sf6;
    var target = site.Target;
    return (PlainSymbol18223)target(site, t, symbol, meta, extmap);
}

public override int __n143e375b54a12c364671503c()
{
    // Same count as count(): 1 plus the extension map's size.
    return RT.intCast(Numbers.add(1L, (long)RT.count(this.__extmap)));
}

public override IPersistentCollection __n63652787d44f2f4dfe36c090(object entry)
{
    // Same imap-cons path as cons, returning the result as an IPersistentCollection.
    return (IPersistentCollection)((IFn)ImapConsVar).invoke(this, entry);
}

public override int __n95c1fc031f3a645cd146716e()
{
    return RT.intCast(Numbers.add(1L, (long)RT.count(this.__extmap)));
}

public override int Count
{
    get {
    return this.count();
}
}

public override bool IsFixedSize
{
    get {
    // Always true: the dictionary view rejects structural changes, and Add, Clear, Remove and the
    // indexer setter all throw NotSupportedException.
    return  RT.booleanCast((object)true) ;
}
}

public override bool IsReadOnly
{
    get {
    return  RT.booleanCast((object)true) ;
}
}

public override bool IsSynchronized
{
    get {
    return  RT.booleanCast((object)true) ;
}
}

public override object this[object key]
{
    get {
    return valAt(key);
}
    set  {
    throw new NotSupportedException();
}
}

public override void Remove(object key)
{
    throw new NotSupportedException();
}

public override ICollection Keys
{
    get {
    // Returns the keys as a Clojure set, so the :symbol key and the extension keys appear once
    // each.
    return  (ICollection)((IFn)SetVar.getRawRoot()).invoke(((IFn)KeysVar.getRawRoot()).invoke(this));
}
}

public override object SyncRoot
{
    get {
    return this;
}
}

public override ICollection Values
{
    get {
    // Values are gathered into a set, so equal values collapse. With {:symbol ?x :a ?x}, this
    // holds one element although count() is 2.
    return  (ICollection)((IFn)SetVar.getRawRoot()).invoke(((IFn)ValsVar.getRawRoot()).invoke(this));
}
}

public override void Add(object key, object val)
{
    throw new NotSupportedException();
}

public override void Clear()
{
    throw new NotSupportedException();
}

public override bool Contains(object k)
{
    return this.@containsKey(k);
}

public override void CopyTo(Array array, int i)
{
    // Copying into an array is not supported and always throws.
    throw new InvalidOperationException();
}

public override IDictionaryEnumerator __n963379ade8952e488784a616()
{
    // Wraps this record in the runtime's read-only dictionary enumerator.
    return new clojure.lang.Runtime.ImmutableDictionaryEnumerator(this);
}

public override IEnumerator __n6444e0aa272a36d38da71428()
{
    // Walks BasisKeys from the record first, then the extension map's entries.
    return new RecordEnumerable(this, (IPersistentVector)BasisKeys, (IEnumerator)RT.iter(__extmap)).GetEnumerator();
}

public override bool HasArity(int n)
{
    // Always false, whatever n is.
    return false;
}


		
	}

}
