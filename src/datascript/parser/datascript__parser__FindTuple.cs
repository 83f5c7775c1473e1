/*
 * Represents a find-tuple element as an immutable map with one fixed field, elements, plus an
 * extension map (__extmap) for any other keys and optional metadata (__meta). Map reads check the
 * elements key first and fall back to the extension map. Writes return new instances: the elements
 * key goes to the field, and every other key goes to the extension map. The traversal methods pass
 * elements to the datascript.parser functions collect-vars-acc, collect and postwalk through vars
 * captured once in the static constructor. The trailing abstract Pattern19232 only stores source,
 * pattern, metadata, extension map and two hash values.
 */
using System;
using System.Collections;
using clojure.lang;
using Tuple = clojure.lang.Tuple;

namespace datascript.parser {

[global::System.Serializable]
public class FindTuple : DeftypeBase.datascript.parser.FindTuple19060, IObj, IPersistentMap, Associative, global::datascript.parser.ITraversable, ILookup, IPersistentCollection, IRecord, IHashEq, IKeywordLookup, Counted, global::datascript.parser.IFindElements{

	/// <summary>
	/// Keywords, field collections and vars are resolved once here. Methods call getRawRoot on a
	/// var at each use, so a later change to that var's root is seen on the next call.
	/// </summary>
	static FindTuple(){
		const__0 = RT.keyword(null, "elements");
		const__1 = ((AFn)(Tuple.create(RT.keyword(null, "elements"))));
		const__2 = ((Var)(RT.var("clojure.core", "set")));
		const__3 = ((Var)(RT.var("clojure.core", "vals")));
		const__4 = ((Var)(RT.var("clojure.core", "keys")));
		const__5 = ((Var)(RT.var("clojure.core", "+")));
		const__6 = 1;
		const__7 = ((Var)(RT.var("clojure.core", "count")));
		const__8 = ((Var)(RT.var("clojure.core", "imap-cons")));
		const__9 = 1;
		const__10 = ((Var)(RT.var("clojure.core", "identical?")));
		const__11 = ((Var)(RT.var("clojure.core", "assoc")));
		const__12 = ((Var)(RT.var("clojure.core", "contains?")));
		const__13 = ((AFn)(PersistentHashSet.create(RT.keyword(null, "elements"))));
		const__14 = ((Var)(RT.var("clojure.core", "dissoc")));
		const__15 = ((Var)(RT.var("clojure.core", "with-meta")));
		const__16 = ((Var)(RT.var("clojure.core", "into")));
		const__17 = ((Var)(RT.var("clojure.core", "not-empty")));
		const__18 = ((AFn)(Tuple.create(RT.keyword(null, "elements"))));
		const__19 = ((Var)(RT.var("clojure.core", "seq")));
		const__20 = ((Var)(RT.var("clojure.core", "concat")));
		const__21 = ((Var)(RT.var("clojure.core", "not")));
		const__22 = ((Var)(RT.var("clojure.core", "boolean")));
		const__23 = ((Var)(RT.var("clojure.core", "class")));
		const__24 = ((Var)(RT.var("clojure.core", "=")));
		const__25 = ((Var)(RT.var("clojure.core", "str")));
		const__26 = 1;
		const__27 = ((Var)(RT.var("clojure.core", "get")));
		const__28 = ((Var)(RT.var("clojure.core", "zero?")));
		const__29 = ((Var)(RT.var("clojure.core", "int")));
		const__30 = ((Var)(RT.var("clojure.core", "bit-xor")));
		const__31 = -615823325;
		const__32 = ((Var)(RT.var("datascript.parser", "postwalk")));
		const__33 = ((Var)(RT.var("clojure.core", "meta")));
		const__34 = ((Var)(RT.var("datascript.parser", "collect")));
		const__35 = ((Var)(RT.var("datascript.parser", "collect-vars-acc")));
	}

	/// <summary>
	/// The shorter constructors pass 0 for both hash arguments, while withMeta passes the current
	/// __hash and __hasheq through unchanged.
	/// </summary>
	public FindTuple(object elements, object meta, object extmap, int hash, int hasheq)
		:base(elements, meta, extmap, hash, hasheq)
	{
	}

	public FindTuple(object elements)
		:this(elements, null, null, 0, 0)
	{
	}

	public FindTuple(object elements, object meta, object extmap)
		:this(elements, meta, extmap, 0, 0)
	{
	}

	public static IPersistentVector getBasis(){
		return Tuple.create(Symbol.intern(null, "elements"));
	}

	/// <summary>
	/// Splits a plain map into the field and the rest. For {:elements [?x] :k 1}, elements becomes
	/// [?x] and the extension map becomes {:k 1}. If nothing is left after removing :elements,
	/// RT.seqOrElse yields null, so no extension map is kept.
	/// </summary>
	public static global::datascript.parser.FindTuple create(IPersistentMap fields){
		Keyword key = Keyword.intern("elements");
		object value = ((ILookup)(fields)).valAt(key, null);
		fields = fields.without(key);
		return new global::datascript.parser.FindTuple(value, null, RT.seqOrElse(fields), 0, 0);
	}

	public override object find_elements(){
		return elements;
	}

	public override object _collect_vars(object acc){
		return ((IFn)(const__35.getRawRoot())).invoke(acc, elements);
	}

	public override object _collect(object pred, object acc){
		return ((IFn)(const__34.getRawRoot())).invoke(pred, elements, acc);
	}

	/// <summary>
	/// The result is built from the walked elements alone, through the one-argument constructor, so
	/// it starts with no extension map. The metadata of this instance is then copied onto it.
	/// </summary>
	public override object _postwalk(object fn){
		object postwalk = const__32.getRawRoot();
		object walked = ((IFn)(postwalk)).invoke(elements, fn);
		object result = new global::datascript.parser.FindTuple(walked);
		object metadata = ((IFn)(const__33.getRawRoot())).invoke(this);
		// Clojure truthiness: any value except null and false counts as true.
		if(metadata != null && (!(metadata is bool) || (bool)metadata)){
			return ((IFn)(const__15.getRawRoot())).invoke(result, metadata);
		}
		return result;
	}

	public override bool Equals(object other){
		return APersistentMap.mapEquals(this, other);
	}

	public override IPersistentMap meta(){
		return ((IPersistentMap)(__meta));
	}

	public override IObj withMeta(IPersistentMap meta){
		return ((IObj)(new global::datascript.parser.FindTuple(elements, meta, __extmap, __hash, __hasheq)));
	}

	public override object valAt(object key){
		return this.valAt(key, null);
	}

	/// <summary>
	/// The hash switch is only a fast pre-check; the identity comparison against const__0 decides,
	/// so only that exact keyword instance reads the field. Any other key, including a non-keyword,
	/// is looked up in the extension map, which returns notFound when it is absent or null.
	/// </summary>
	public override object valAt(object key, object notFound){
		object lookupKey = key;
		switch(Util.hash(lookupKey)) {
			case 1718670333:
			if(lookupKey == const__0){
				return elements;
			}
			break;
		}
		return RT.get(__extmap, key, notFound);
	}

	/// <summary>
	/// Returns a thunk only for the elements keyword, built with the runtime class of this
	/// instance. Any other keyword returns null.
	/// </summary>
	public override ILookupThunk getLookupThunk(Keyword key){
		object classFn = const__23.getRawRoot();
		object recordClass = ((IFn)(classFn)).invoke(this);
		object lookupKey = key;
		switch(Util.hash(lookupKey)) {
			case 1718670333:
			if(lookupKey == const__0){
				return new global::datascript.parser.FindTupleElementsLookupThunk((IPersistentMap)null, recordClass);
			}
			break;
		}
		return null;
	}

	/// <summary>
	/// One for the fixed field plus the extension-map size. {:k 1} in the extension map gives 2,
	/// and a null extension map counts as 0, which gives 1.
	/// </summary>
	public override int count(){
		return RT.intCast(Numbers.add(1L, RT.count(__extmap)));
	}

	/// <summary>
	/// An empty instance cannot be made because the elements field always exists, so this throws
	/// instead.
	/// </summary>
	public override IPersistentCollection empty(){
		object strFn = const__25.getRawRoot();
		object message = ((IFn)(strFn)).invoke("Can't create empty: ", "datascript.parser.FindTuple");
		throw ((Exception)(new InvalidOperationException(((string)(((object)(message)))))));
	}

	public override IPersistentMap cons(object entry){
		return ((IPersistentMap)(((IFn)(const__8)).invoke(this, entry)));
	}

	/// <summary>
	/// Passing this as the notFound sentinel lets a key stored with a null value still produce an
	/// entry, while a truly absent key returns null.
	/// </summary>
	public override IMapEntry entryAt(object key){
		object value = this.valAt(key, this);
		return ((IMapEntry)((!Util.identical(this, value))?MapEntry.create(key, value):null));
	}

	/// <summary>
	/// The elements entry always comes first, followed by the extension-map entries in their own
	/// order.
	/// </summary>
	public override ISeq seq(){
		object concatFn = const__20.getRawRoot();
		object entries = ((IFn)(concatFn)).invoke(Tuple.create(MapEntry.create(const__0, elements)), __extmap);
		object seqFn = const__19.getRawRoot();
		return ((ISeq)(((IFn)(seqFn)).invoke(((object)(entries)))));
	}

	/// <summary>
	/// Enumerates the field named in const__18 and then the extension-map entries, the same order
	/// that seq uses.
	/// </summary>
	public override System.Collections.Generic.IEnumerator<IMapEntry> __n340d4d2c9f7d68221693fc07(){
		object extIterator = RT.iter(__extmap);
		return ((System.Collections.Generic.IEnumerator<IMapEntry>)(new RecordEnumerable(this, ((IPersistentVector)(const__18)), ((global::System.Collections.IEnumerator)(extIterator))).GetEnumerator()));
	}

	/// <summary>
	/// Replacing elements keeps the metadata and extension map. Any other key is assoc'd into the
	/// extension map, which creates a map when it was null.
	/// </summary>
	public override IPersistentMap assoc(object key, object value){
		object isElements = ((IFn)(const__10.getRawRoot())).invoke(const__0, key);
		return ((IPersistentMap)((isElements != null && (!(isElements is bool) || (bool)isElements))?new global::datascript.parser.FindTuple(value, __meta, __extmap):new global::datascript.parser.FindTuple(elements, __meta, ((IFn)(const__11.getRawRoot())).invoke(__extmap, key, value))));
	}

	/// <summary>
	/// containsKey covers both the field and the extension map, so re-adding elements also throws.
	/// </summary>
	public override IPersistentMap assocEx(object key, object value){
		if(this.containsKey(key)){
			throw ((Exception)(new Exception(((string)(((object)("Key already present")))))));
		}
		return this.assoc(key, value);
	}

	/// <summary>
	/// Removing the field key cannot keep the record shape. The entries are poured into a plain
	/// array map, given this metadata, and then the key is dissoc'd. Other keys are dissoc'd from
	/// the extension map, and not-empty turns an emptied map back into null.
	/// </summary>
	public override IPersistentMap without(object key){
		object isField = ((IFn)(const__12.getRawRoot())).invoke(const__13, key);
		return ((IPersistentMap)((isField != null && (!(isField is bool) || (bool)isField))?((IFn)(const__14.getRawRoot())).invoke(((IFn)(const__15.getRawRoot())).invoke(((IFn)(const__16.getRawRoot())).invoke(PersistentArrayMap.EMPTY, this), __meta), key):new global::datascript.parser.FindTuple(elements, __meta, ((IFn)(const__17.getRawRoot())).invoke(((IFn)(const__14.getRawRoot())).invoke(__extmap, key)))));
	}

	/// <summary>
	/// Same branching as assoc, returned as Associative.
	/// </summary>
	public override Associative __n91bdb72e71ba818ea9b6e136(object key, object value){
		object isElements = ((IFn)(const__10.getRawRoot())).invoke(const__0, key);
		return ((Associative)((isElements != null && (!(isElements is bool) || (bool)isElements))?new global::datascript.parser.FindTuple(value, __meta, __extmap):new global::datascript.parser.FindTuple(elements, __meta, ((IFn)(const__11.getRawRoot())).invoke(__extmap, key, value))));
	}

	/// <summary>
	/// Same count rule as count(): one plus the extension-map size.
	/// </summary>
	public override int __n143e375b54a12c364671503c(){
		return RT.intCast(Numbers.add(1L, RT.count(__extmap)));
	}

	/// <summary>
	/// Adds an entry through imap-cons, so the result goes through the same map-building path as
	/// cons.
	/// </summary>
	public override IPersistentCollection __n63652787d44f2f4dfe36c090(object entry){
		return ((IPersistentCollection)(((IFn)(const__8)).invoke(this, entry)));
	}

	public override int __n95c1fc031f3a645cd146716e(){
		return RT.intCast(Numbers.add(1L, RT.count(__extmap)));
	}

	public override int get_Count(){
		return this.count();
	}

	/// <summary>
	/// The size is fixed and read-only because every change returns a new instance rather than
	/// altering this one.
	/// </summary>
	public override bool get_IsFixedSize(){
		return RT.booleanCast(true);
	}

	public override bool get_IsReadOnly(){
		return RT.booleanCast(true);
	}

	public override bool get_IsSynchronized(){
		return RT.booleanCast(true);
	}

	public override object get_Item(object key){
		return this.valAt(key);
	}

	/// <summary>
	/// The instance is immutable, so the mutating IDictionary members throw rather than change
	/// state.
	/// </summary>
	public override void set_Item(object key, object value){
		throw ((Exception)(new NotSupportedException()));
	}

	public override void Remove(object key){
		throw ((Exception)(new NotSupportedException()));
	}

	/// <summary>
	/// Keys are gathered through keys and turned into a set, so the elements keyword is included
	/// alongside the extension-map keys.
	/// </summary>
	public override ICollection get_Keys(){
		object setFn = const__2.getRawRoot();
		object keys = ((IFn)(const__4.getRawRoot())).invoke(this);
		object keySet = ((IFn)(setFn)).invoke(keys);
		return ((ICollection)(((ICollection)(keySet))));
	}

	public override object get_SyncRoot(){
		return this;
	}

	/// <summary>
	/// Values are passed through set, so equal values from different keys appear only once.
	/// </summary>
	public override ICollection get_Values(){
		object setFn = const__2.getRawRoot();
		object values = ((IFn)(const__3.getRawRoot())).invoke(this);
		object valueSet = ((IFn)(setFn)).invoke(values);
		return ((ICollection)(((ICollection)(valueSet))));
	}

	public override void Add(object key, object value){
		throw ((Exception)(new NotSupportedException()));
	}

	public override void Clear(){
		throw ((Exception)(new NotSupportedException()));
	}

	public override bool Contains(object key){
		return this.containsKey(key);
	}

	/// <summary>
	/// Array copying is not supported and throws.
	/// </summary>
	public override void CopyTo(Array array, int index){
		throw ((Exception)(new InvalidOperationException()));
	}

	public override IDictionaryEnumerator __n963379ade8952e488784a616(){
		return ((IDictionaryEnumerator)(new clojure.lang.Runtime.ImmutableDictionaryEnumerator((global::System.Collections.IDictionary)(this))));
	}

	public override global::System.Collections.IEnumerator __n6444e0aa272a36d38da71428(){
		object extIterator = RT.iter(__extmap);
		return ((global::System.Collections.IEnumerator)(new RecordEnumerable(this, ((IPersistentVector)(const__1)), ((global::System.Collections.IEnumerator)(extIterator))).GetEnumerator()));
	}

	/// <summary>
	/// Reports no callable arity.
	/// </summary>
	public override bool HasArity(int arity){
		return false;
	}

}

}
namespace DeftypeBase.datascript.parser {

public abstract partial class Pattern19232 : IObj, IPersistentMap, Associative, global::datascript.parser.ITraversable, ILookup, IPersistentCollection, IDictionary, IRecord, IHashEq, IKeywordLookup, Counted{

	public Pattern19232(){
	}

	/// <summary>
	/// Both hash values are stored as given; the two shorter constructors pass 0 for them.
	/// </summary>
	public Pattern19232(object source, object pattern, object meta, object extmap, int hash, int hasheq){
		this.source = source;
		this.pattern = pattern;
		__meta = meta;
		__extmap = extmap;
		__hash = hash;
		__hasheq = hasheq;
	}

	public Pattern19232(object source, object pattern)
		:this(source, pattern, null, null, 0, 0)
	{
	}

	public Pattern19232(object source, object pattern, object meta, object extmap)
		:this(source, pattern, meta, extmap, 0, 0)
	{
	}

}

}
