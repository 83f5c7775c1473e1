/*
 * Record type with one declared field, value, that also behaves as an immutable Clojure map. The
 * key :value maps to the field, and every other key is stored in the extension map __extmap.
 * Lookups first switch on the key's hash and then compare the key by reference with the interned
 * keyword. Every update returns a new instance, built through cached dynamic call sites in the
 * __interop_ctor_ helpers. The traversal methods pass the value to functions in datascript.parser.
 * The IDictionary members that would mutate the map throw instead.
 */
#pragma warning disable 1591
#pragma warning disable 109

using System;
using System.Collections;
using System.Collections.Generic;

using clojure.lang;
using Tuple = clojure.lang.Tuple;

namespace datascript.parser{
[System.Serializable]
public class Constant : DeftypeBase.datascript.parser.Constant18169,IObj,IPersistentMap,Associative,datascript.parser.ITraversable,ILookup,IPersistentCollection,IDictionary,IRecord,IHashEq,IKeywordLookup,Counted{
/// <summary>
/// The :value keyword. Keywords are interned, so valAt and getLookupThunk can test a key with ==
/// instead of equality.
/// </summary>
static readonly clojure.lang.Keyword const__0 = RT.keyword(null, "value");
static readonly clojure.lang.AFn const__1 = Tuple.create(RT.keyword(null, "value"));
/// <summary>
/// Reports the record's declared fields as a vector of symbols, here just [value].
/// </summary>
static public clojure.lang.IPersistentVector getBasis(){
return Tuple.create(Symbol.intern(null, "value"));
}

static readonly Var const__2 = RT.var("clojure.core", "set");
static readonly Var const__3 = RT.var("clojure.core", "vals");
static readonly Var const__4 = RT.var("clojure.core", "keys");
static readonly Var const__5 = RT.var("clojure.core", "+");
static readonly object const__6 = 1;
static readonly Var const__7 = RT.var("clojure.core", "count");
static readonly Var const__8 = RT.var("clojure.core", "imap-cons");
static readonly object const__9 = 1;
static readonly Var const__10 = RT.var("clojure.core", "identical?");
static readonly Var const__11 = RT.var("clojure.core", "assoc");
static readonly Var const__12 = RT.var("clojure.core", "contains?");
/// <summary>
/// The set of declared field keys. without checks it to decide whether removing a key would strip a
/// field.
/// </summary>
static readonly clojure.lang.AFn const__13 = clojure.lang.PersistentHashSet.create(new Object [] {RT.keyword(null, "value")}
);
static readonly Var const__14 = RT.var("clojure.core", "dissoc");
static readonly Var const__15 = RT.var("clojure.core", "with-meta");
static readonly Var const__16 = RT.var("clojure.core", "into");
static readonly Var const__17 = RT.var("clojure.core", "not-empty");
static readonly clojure.lang.AFn const__18 = Tuple.create(RT.keyword(null, "value"));
static readonly Var const__19 = RT.var("clojure.core", "seq");
static readonly Var const__20 = RT.var("clojure.core", "concat");
static readonly Var const__21 = RT.var("clojure.core", "not");
static readonly Var const__22 = RT.var("clojure.core", "boolean");
static readonly Var const__23 = RT.var("clojure.core", "class");
static readonly Var const__24 = RT.var("clojure.core", "=");
static readonly Var const__25 = RT.var("clojure.core", "str");
static readonly object const__26 = 1;
static readonly Var const__27 = RT.var("clojure.core", "get");
static readonly Var const__28 = RT.var("clojure.core", "zero?");
static readonly Var const__29 = RT.var("clojure.core", "int");
static readonly Var const__30 = RT.var("clojure.core", "bit-xor");
static readonly object const__31 = -1999837027;
static readonly Var const__32 = RT.var("datascript.parser", "postwalk");
static readonly Var const__33 = RT.var("clojure.core", "meta");
static readonly Var const__34 = RT.var("datascript.parser", "collect");
static readonly Var const__35 = RT.var("datascript.parser", "collect-vars-acc");
public Constant(object value, object meta, object extmap, int hash, int hasheq):base(value, meta, extmap, hash, hasheq){
}


public Constant(object value):this(value, null, null, 0, 0){
}


public Constant(object value, object meta, object extmap):this(value, meta, extmap, 0, 0){
}


/// <summary>
/// Splits a map into the field and the extension entries: {:value 5 :x 1} gives value 5 and extmap
/// {:x 1}. A missing :value gives a null value. RT.seqOrElse yields null for an empty remainder, so
/// a map holding only :value leaves extmap null.
/// </summary>
static public Constant create(IPersistentMap map){
Keyword key;
object value = ((ILookup)map).valAt((key = Keyword.intern("value")), null);
map = map.without(key);
return new Constant(value, null, RT.seqOrElse(map), 0, 0);
}


/// <summary>
/// Passes the accumulator first and the value second.
/// </summary>
public override object _collect_vars(object acc){
return (((IFn)(const__35.getRawRoot()))).invoke(acc, value);
}


/// <summary>
/// The argument order is predicate, value, accumulator, which differs from _collect_vars.
/// </summary>
public override object _collect(object pred, object acc){
return (((IFn)(const__34.getRawRoot()))).invoke(pred, value, acc);
}


/// <summary>
/// Walks only the value and wraps the result in a new Constant. Extension entries are not passed to
/// that constructor, and this instance's metadata is reattached only when it is truthy.
/// </summary>
public override object _postwalk(object f){
object walked = __interop_ctor_18184(typeof(Constant), (((IFn)(const__32.getRawRoot()))).invoke(value, f));
object metadata;
object result;
// Clojure truthiness: only null and boolean false count as false.
if((metadata = ((IFn)(const__33.getRawRoot())).invoke(this))!=null && (!(metadata is Boolean) || (bool)metadata)){
result = ((IFn)(const__15.getRawRoot())).invoke(walked, metadata);
}
else
{
result = walked;
}
return result;
}


/// <summary>
/// Creates the instance through a cached dynamic call site that binds at run time to a constructor
/// of the given type, then casts the result to the base type.
/// </summary>
static public DeftypeBase.datascript.parser.Constant18169 __interop_ctor_18184(System.Type type, object __temp_1){
System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, System.Type, object, object>> site = 
                                __InternalDynamicExpressionInits_18183.sf0;
System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, System.Type, object, object>> cs =  site;
return (DeftypeBase.datascript.parser.Constant18169)site.Target.Invoke(cs, type,__temp_1);
}


/// <summary>
/// Compares this record as a map, entry by entry, through APersistentMap.mapEquals.
/// </summary>
public override bool Equals(object other){
return APersistentMap.mapEquals(this, other);
}


public override IPersistentMap meta(){
return (IPersistentMap)__meta;
}


/// <summary>
/// Replaces only the metadata. The value, extension map and cached hashes carry over unchanged.
/// </summary>
public override IObj withMeta(IPersistentMap newMeta){
return (IObj)__interop_ctor_18185(typeof(Constant), value, newMeta, __extmap, __hash, __hasheq);
}


static public DeftypeBase.datascript.parser.Constant18169 __interop_ctor_18185(System.Type type, object __temp_1, object __temp_2, object __temp_3, int __temp_4, int __temp_5){
System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, System.Type, object, object, object, int, int, object>> site = 
                                __InternalDynamicExpressionInits_18183.sf1;
System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, System.Type, object, object, object, int, int, object>> cs =  site;
return (DeftypeBase.datascript.parser.Constant18169)site.Target.Invoke(cs, type,__temp_1,__temp_2,__temp_3,__temp_4,__temp_5);
}


public override object valAt(object key){
return this.valAt(key, null);
}


/// <summary>
/// The single hash case only narrows the candidates, and the reference check against const__0
/// decides the match. Every other key, including one whose hash collides, falls through to the
/// extension map, and RT.get returns notFound when that map is null.
/// </summary>
public override object valAt(object key, object notFound){
switch(Util.hash(key))
{
case -1854025020:
{
if(key == (const__0))
{
return value;
}
break;
}
}
return RT.get(__extmap, key, notFound);
}


/// <summary>
/// Gives a ValueLookupThunk only for :value. For every other keyword it returns null.
/// </summary>
public override ILookupThunk getLookupThunk(Keyword key){
object type = ((IFn)(const__23.getRawRoot())).invoke(this);
switch(Util.hash(key))
{
case -1854025020:
{
if(key == (const__0))
{
return (ILookupThunk)(new ValueLookupThunk(null, type));
}
break;
}
}
return null;
}


/// <summary>
/// One for the value field plus the extension entries. An extmap with two keys gives 3, and a null
/// extmap counts as 0, giving 1.
/// </summary>
public override int count(){
return (RT.intCast(Numbers.add(1L, RT.count(__extmap))));
}


public override IPersistentCollection empty(){
// A record cannot be emptied, because its field is always present.
throw new System.InvalidOperationException((string)((((IFn)(const__25.getRawRoot())).invoke("Can't create empty: ", "datascript.parser.Constant"))));
}


/// <summary>
/// Adds the entry through the Var object itself, not its raw root.
/// </summary>
public override IPersistentMap cons(object entry){
return ((IPersistentMap)(((IFn)(const__8)).invoke(this, entry)));
}


/// <summary>
/// Passes this as the not-found sentinel, so a key stored with a null value still yields an entry.
/// Null comes back only when the key is absent.
/// </summary>
public override IMapEntry entryAt(object key){
object found = this.valAt(key, this);
return (IMapEntry)((!Util.identical(this,found)?MapEntry.create(key, found):null));
}


public override ISeq seq(){
// The value entry always comes first, followed by the extension entries. Because that first entry
// is always present, the sequence is never empty.
return (ISeq)(((IFn)(const__19.getRawRoot())).invoke(((IFn)(const__20.getRawRoot())).invoke(Tuple.create(MapEntry.create(const__0, value)), __extmap)));
}


public override IEnumerator<IMapEntry> __n340d4d2c9f7d68221693fc07(){
// Enumerates the declared field keys in const__18 first, then the extension map.
return (IEnumerator<IMapEntry>)((IEnumerator<object>)new RecordEnumerable(this, const__18, RT.iter(__extmap)).GetEnumerator());
}


/// <summary>
/// For :value, builds a new instance with val as the field and the same metadata and extension map.
/// Any other key is assoc'd into the extension map, and the value field is kept. In both branches
/// no cached hashes are passed.
/// </summary>
public override IPersistentMap assoc(object key, object val){
object isValueKey = ((IFn)(const__10.getRawRoot())).invoke(const__0, key);
return (IPersistentMap)((isValueKey!=null && (!(isValueKey is Boolean) || (bool)isValueKey))?__interop_ctor_18186(typeof(Constant), val, __meta, __extmap):__interop_ctor_18187(typeof(Constant), value, __meta, (((IFn)(const__11.getRawRoot()))).invoke(__extmap, key, val)));
}


static public DeftypeBase.datascript.parser.Constant18169 __interop_ctor_18186(System.Type type, object __temp_1, object __temp_2, object __temp_3){
System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, System.Type, object, object, object, object>> site = 
                                __InternalDynamicExpressionInits_18183.sf2;
System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, System.Type, object, object, object, object>> cs =  site;
return (DeftypeBase.datascript.parser.Constant18169)site.Target.Invoke(cs, type,__temp_1,__temp_2,__temp_3);
}


static public DeftypeBase.datascript.parser.Constant18169 __interop_ctor_18187(System.Type type, object __temp_1, object __temp_2, object __temp_3){
System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, System.Type, object, object, object, object>> site = 
                                __InternalDynamicExpressionInits_18183.sf3;
System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, System.Type, object, object, object, object>> cs =  site;
return (DeftypeBase.datascript.parser.Constant18169)site.Target.Invoke(cs, type,__temp_1,__temp_2,__temp_3);
}


/// <summary>
/// Throws for any key already present. That always includes :value, because the field always counts
/// as present.
/// </summary>
public override IPersistentMap assocEx(object key, object val){
if(this.containsKey(key))
{
throw new Exception((string)("Key already present"));
}
return this.assoc(key, val);
}


/// <summary>
/// Removing a declared field cannot keep the record's shape. The code copies every entry into a
/// plain array map, reattaches the metadata and dissocs the key, so the result is an ordinary map.
/// Removing an extension key stays a Constant, and not-empty turns an emptied extension map into
/// null.
/// </summary>
public override IPersistentMap without(object key){
object isField = ((IFn)(const__12.getRawRoot())).invoke(const__13, key);
return (IPersistentMap)((isField!=null && (!(isField is Boolean) || (bool)isField))?((IFn)(const__14.getRawRoot())).invoke(((IFn)(const__15.getRawRoot())).invoke(((IFn)(const__16.getRawRoot())).invoke(PersistentArrayMap.EMPTY, this), __meta), key):(object)__interop_ctor_18188(typeof(Constant), value, __meta, (((IFn)(const__17.getRawRoot()))).invoke((((IFn)(const__14.getRawRoot()))).invoke(__extmap, key))));
}


static public DeftypeBase.datascript.parser.Constant18169 __interop_ctor_18188(System.Type type, object __temp_1, object __temp_2, object __temp_3){
System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, System.Type, object, object, object, object>> site = 
                                __InternalDynamicExpressionInits_18183.sf4;
System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, System.Type, object, object, object, object>> cs =  site;
return (DeftypeBase.datascript.parser.Constant18169)site.Target.Invoke(cs, type,__temp_1,__temp_2,__temp_3);
}


/// <summary>
/// Same branching as assoc, used for the Associative entry point.
/// </summary>
public override Associative __n91bdb72e71ba818ea9b6e136(object key, object val){
object isValueKey = ((IFn)(const__10.getRawRoot())).invoke(const__0, key);
return (Associative)((isValueKey!=null && (!(isValueKey is Boolean) || (bool)isValueKey))?__interop_ctor_18189(typeof(Constant), val, __meta, __extmap):__interop_ctor_18190(typeof(Constant), value, __meta, (((IFn)(const__11.getRawRoot()))).invoke(__extmap, key, val)));
}


/// <summary>
/// The call sites sf5 and sf6 are separate from sf2 and sf3, so each entry point keeps its own
/// binding cache.
/// </summary>
static public DeftypeBase.datascript.parser.Constant18169 __interop_ctor_18189(System.Type type, object __temp_1, object __temp_2, object __temp_3){
System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, System.Type, object, object, object, object>> site = 
                                __InternalDynamicExpressionInits_18183.sf5;
System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, System.Type, object, object, object, object>> cs =  site;
return (DeftypeBase.datascript.parser.Constant18169)site.Target.Invoke(cs, type,__temp_1,__temp_2,__temp_3);
}


static public DeftypeBase.datascript.parser.Constant18169 __interop_ctor_18190(System.Type type, object __temp_1, object __temp_2, object __temp_3){
System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, System.Type, object, object, object, object>> site = 
                                __InternalDynamicExpressionInits_18183.sf6;
System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, System.Type, object, object, object, object>> cs =  site;
return (DeftypeBase.datascript.parser.Constant18169)site.Target.Invoke(cs, type,__temp_1,__temp_2,__temp_3);
}


/// <summary>
/// Same count as count(): one plus the number of extension entries.
/// </summary>
public override int __n143e375b54a12c364671503c(){
return (RT.intCast(Numbers.add(1L, RT.count(__extmap))));
}


/// <summary>
/// Conjoins the entry the same way as cons, returned as a collection.
/// </summary>
public override IPersistentCollection __n63652787d44f2f4dfe36c090(object entry){
return (IPersistentCollection)(((IFn)(const__8)).invoke(this, entry));
}


/// <summary>
/// Again one plus the number of extension entries.
/// </summary>
public override int __n95c1fc031f3a645cd146716e(){
return (RT.intCast(Numbers.add(1L, RT.count(__extmap))));
}



/// <summary>
/// Delegates to count(), so this equals one plus the number of extension entries.
/// </summary>
public override int Count{
get{
return this.count();}}



/// <summary>
/// IsFixedSize, IsReadOnly and IsSynchronized all report true, matching the mutators below that
/// throw.
/// </summary>
public override bool IsFixedSize{
get{
return (RT.booleanCast(true));}}



public override bool IsReadOnly{
get{
return (RT.booleanCast(true));}}



public override bool IsSynchronized{
get{
return (RT.booleanCast(true));}}



/// <summary>
/// Reading a missing key returns null, so it cannot be told apart from a key stored with null.
/// Assigning throws.
/// </summary>
public override object this[object key]{

get{
return this.valAt(key);}

set{
throw new System.NotSupportedException();

}
}


/// <summary>
/// Removing through the dictionary interface is unsupported. Use without instead.
/// </summary>
public override void Remove(object key){
throw new System.NotSupportedException();

}


/// <summary>
/// Returned as a Clojure set of the keys, so the enumeration order of seq is not kept.
/// </summary>
public override ICollection Keys{
get{
return (ICollection)(((IFn)(const__2.getRawRoot())).invoke(((IFn)(const__4.getRawRoot())).invoke(this)));}}



public override object SyncRoot{

// Returns the record itself, which holds no mutable state to guard.
get{
return this;}

}


/// <summary>
/// Builds a set of the values, so equal values collapse. Value 1 with extmap {:x 1} yields a single
/// element.
/// </summary>
public override ICollection Values{
get{
return (ICollection)(((IFn)(const__2.getRawRoot())).invoke(((IFn)(const__3.getRawRoot())).invoke(this)));}}


/// <summary>
/// Adding in place is unsupported. Use assoc to get a new instance.
/// </summary>
public override void Add(object key, object val){
throw new System.NotSupportedException();

}


public override void Clear(){
throw new System.NotSupportedException();

}


/// <summary>
/// Uses containsKey, so :value is always contained.
/// </summary>
public override bool Contains(object key){
return this.containsKey(key);}


/// <summary>
/// Throws InvalidOperationException here, unlike the other mutators, which throw
/// NotSupportedException.
/// </summary>
public override void CopyTo(System.Array array, int index){
throw new System.InvalidOperationException();

}


/// <summary>
/// Wraps this map in the runtime's immutable dictionary enumerator.
/// </summary>
public override IDictionaryEnumerator __n963379ade8952e488784a616(){
return (IDictionaryEnumerator)(new clojure.lang.Runtime.ImmutableDictionaryEnumerator(this));
}


/// <summary>
/// Non-generic enumeration with the same field-then-extension order, using const__1 as the field
/// list.
/// </summary>
public override IEnumerator __n6444e0aa272a36d38da71428(){
return (IEnumerator)((IEnumerator<object>)new RecordEnumerable(this, const__1, RT.iter(__extmap)).GetEnumerator());
}


/// <summary>
/// Reports no supported arity for any argument count.
/// </summary>
public override bool HasArity(int arity){
return (false);}
}
}
