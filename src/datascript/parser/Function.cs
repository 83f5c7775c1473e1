/*
 * Implements an immutable map-like record with three fixed fields (fn, args and binding), an
 * optional map of extra keys (__extmap), and metadata (__meta). Lookups on the keywords :fn, :args
 * and :binding read the fields directly, and any other key goes to __extmap. Every update (assoc,
 * without, withMeta) returns a new instance built through a cached dynamic call site, so no
 * instance is changed after construction. The traversal methods (_collect_vars, _collect and
 * _postwalk) visit the fields in the order fn, args, binding, using functions from the
 * datascript.parser namespace. A second abstract class, RuleExpr19426, holds source, name and args
 * the same way, along with meta, extmap and the two hash values.
 */
using clojure.lang;

namespace datascript.parser {
[System.SerializableAttribute()]
public partial class Function : DeftypeBase.datascript.parser.Function19356, clojure.lang.IObj, clojure.lang.IPersistentMap, clojure.lang.Associative, ITraversable, clojure.lang.ILookup, clojure.lang.IPersistentCollection, clojure.lang.IRecord, clojure.lang.IHashEq, clojure.lang.IKeywordLookup, clojure.lang.Counted {
/// <summary>
/// Caches the keywords and vars once per type. const__0, const__1 and const__2 are the interned
/// keywords :fn, :args and :binding, which valAt and getLookupThunk compare by reference. Most vars
/// are read through getRawRoot at each call, so a redefined root is picked up without rerunning
/// this constructor.
/// </summary>
static Function() {
const__0 = clojure.lang.RT.keyword(null, "fn");
const__1 = clojure.lang.RT.keyword(null, "args");
const__2 = clojure.lang.RT.keyword(null, "binding");
// This vector of the three field keys, in declaration order, is the key order that the non-generic
// enumerator walks before the extra keys.
const__3 = ((clojure.lang.AFn)(((object)(clojure.lang.Tuple.create(clojure.lang.RT.keyword(null, "fn"), clojure.lang.RT.keyword(null, "args"), clojure.lang.RT.keyword(null, "binding")))))); 
const__4 = clojure.lang.RT.var("clojure.core", "set");
const__5 = clojure.lang.RT.var("clojure.core", "vals");
const__6 = clojure.lang.RT.var("clojure.core", "keys");
const__7 = clojure.lang.RT.var("clojure.core", "+");
const__8 = ((object)3);
const__9 = clojure.lang.RT.var("clojure.core", "count");
const__10 = clojure.lang.RT.var("clojure.core", "imap-cons");
const__11 = ((object)3);
const__12 = clojure.lang.RT.var("clojure.core", "identical?");
const__13 = clojure.lang.RT.var("clojure.core", "assoc");
const__14 = clojure.lang.RT.var("clojure.core", "contains?");
// This set of the field keys lets without tell a field key, which turns the result into a plain
// map, apart from an extra key.
const__15 = ((clojure.lang.AFn)(((object)(clojure.lang.PersistentHashSet.create((clojure.lang.RT.keyword(null, "args")), (clojure.lang.RT.keyword(null, "fn")), (clojure.lang.RT.keyword(null, "binding")))))));
const__16 = clojure.lang.RT.var("clojure.core", "dissoc");
const__17 = clojure.lang.RT.var("clojure.core", "with-meta");
const__18 = clojure.lang.RT.var("clojure.core", "into");
const__19 = clojure.lang.RT.var("clojure.core", "not-empty");
// This is the same ordered key vector as const__3, used by the generic IMapEntry enumerator.
const__20 = ((clojure.lang.AFn)(((object)(clojure.lang.Tuple.create(clojure.lang.RT.keyword(null, "fn"), clojure.lang.RT.keyword(null, "args"), clojure.lang.RT.keyword(null, "binding")))))); 
const__21 = clojure.lang.RT.var("clojure.core", "seq");
const__22 = clojure.lang.RT.var("clojure.core", "concat");
const__23 = clojure.lang.RT.var("clojure.core", "not");
const__24 = clojure.lang.RT.var("clojure.core", "boolean");
const__25 = clojure.lang.RT.var("clojure.core", "class");
const__26 = clojure.lang.RT.var("clojure.core", "=");
const__27 = clojure.lang.RT.var("clojure.core", "str");
const__28 = ((object)3);
const__29 = clojure.lang.RT.var("clojure.core", "get");
const__30 = clojure.lang.RT.var("clojure.core", "zero?");
const__31 = clojure.lang.RT.var("clojure.core", "int");
const__32 = clojure.lang.RT.var("clojure.core", "bit-xor");
const__33 = ((object)-471657478);
const__34 = clojure.lang.RT.var("datascript.parser", "postwalk");
const__35 = clojure.lang.RT.var("clojure.core", "meta");
const__36 = clojure.lang.RT.var("datascript.parser", "collect");
const__37 = clojure.lang.RT.var("datascript.parser", "collect-vars-acc");
}
/// <summary>
/// Passes all seven values to the base constructor unchanged. withMeta uses this route to carry the
/// existing hash values over to a copy.
/// </summary>
public Function(object fn, object args, object binding, object meta, object extmap, int hash, int hasheq) : base(fn, args, binding, meta, extmap, hash, hasheq) {
}
/// <summary>
/// Builds an instance with only the three fields: no metadata, no extra keys, and both hash values
/// set to zero.
/// </summary>
public Function(object fn, object args, object binding) : this(fn, args, binding, null, null, 0, 0) {
}
/// <summary>
/// Takes metadata and extra keys but zeroes both hash values. assoc, without and _postwalk build
/// new instances through this shape.
/// </summary>
public Function(object fn, object args, object binding, object meta, object extmap) : this(fn, args, binding, meta, extmap, 0, 0) {
}
/// <summary>
/// Returns the symbols fn, args and binding in declaration order. This is the record's fixed field
/// list, with no extra keys.
/// </summary>
public static clojure.lang.IPersistentVector getBasis() {
return (clojure.lang.IPersistentVector)(((clojure.lang.IPersistentVector)(((clojure.lang.IPersistentVector)(((clojure.lang.IPersistentVector)(clojure.lang.PersistentVector.EMPTY.cons(clojure.lang.Symbol.intern(null, "fn")))).cons(clojure.lang.Symbol.intern(null, "args")))).cons(clojure.lang.Symbol.intern(null, "binding")))));
}
/// <summary>
/// Pulls each field key out of the map and removes it, so only the non-field entries are left.
/// Example: {:fn f, :args [a], :x 1} gives fn = f, args = [a], binding = null, and {:x 1} as the
/// extra keys. A missing key yields null for that field.
/// </summary>
public static Function create(clojure.lang.IPersistentMap map) {
clojure.lang.Keyword key;
object fnValue = ((clojure.lang.ILookup)map).valAt((key = clojure.lang.Keyword.intern("fn")), null);
map = (clojure.lang.IPersistentMap)map.without(key);
object argsValue = ((clojure.lang.ILookup)map).valAt((key = clojure.lang.Keyword.intern("args")), null);
map = (clojure.lang.IPersistentMap)map.without(key);
object bindingValue = ((clojure.lang.ILookup)map).valAt((key = clojure.lang.Keyword.intern("binding")), null);
map = (clojure.lang.IPersistentMap)map.without(key);
// seqOrElse returns null when nothing is left, so a map holding only field keys produces an
// instance whose __extmap is null.
return new Function(fnValue,argsValue,bindingValue,(object)null,clojure.lang.RT.seqOrElse((map)));
}
/// <summary>
/// Threads the accumulator through collect-vars-acc three times: first with fn, then with args,
/// then with binding. Each call's result becomes the accumulator for the next call.
/// </summary>
public override object _collect_vars(object acc) {
return (((clojure.lang.IFn)(const__37.getRawRoot())).invoke(((clojure.lang.IFn)(const__37.getRawRoot())).invoke(((clojure.lang.IFn)(const__37.getRawRoot())).invoke(acc,fn),args),binding));
}
/// <summary>
/// Nests the calls so the innermost one runs first. The accumulator passes through fn, then args,
/// then binding, with the same pred each time.
/// </summary>
public override object _collect(object pred,object acc) {
return (((clojure.lang.IFn)(const__36.getRawRoot())).invoke(pred,binding,((clojure.lang.IFn)(const__36.getRawRoot())).invoke(pred,args,((clojure.lang.IFn)(const__36.getRawRoot())).invoke(pred,fn,acc))));
}
public override object _postwalk(object walkFn) {
// Postwalks each field with walkFn and builds a new instance from just the three walked values
// through call site sf0.
object walked=(__interop_ctor_19383(typeof(datascript.parser.Function),((clojure.lang.IFn)(const__34.getRawRoot())).invoke(fn,walkFn),((clojure.lang.IFn)(const__34.getRawRoot())).invoke(args,walkFn),((clojure.lang.IFn)(const__34.getRawRoot())).invoke(binding,walkFn)));
// Metadata is reattached only when it is neither null nor false. Otherwise the walked instance is
// returned as built.
object metadata = ((clojure.lang.IFn)(const__35.getRawRoot())).invoke(((object)this));if(((metadata) != null) && (!(((metadata) is bool) && !(bool)metadata)))
{
return ((clojure.lang.IFn)(const__17.getRawRoot())).invoke(walked,metadata);
}
else
{
return walked;
}
}
/// <summary>
/// Invokes the cached call site sf0 with the target type and the three field values, then casts the
/// result to the base type.
/// </summary>
public static DeftypeBase.datascript.parser.Function19356 __interop_ctor_19383(System.Type type, object fnValue, object argsValue, object bindingValue) {
var site = __InternalDynamicExpressionInits_19382.sf0;
return (DeftypeBase.datascript.parser.Function19356)site.Target.Invoke(site, type, fnValue, argsValue, bindingValue);
}
public override bool Equals(object other) {
// Compares through APersistentMap.mapEquals. Equality is therefore decided by map entries,
// including extra keys, rather than by field-by-field comparison inside this method.
return clojure.lang.APersistentMap.mapEquals((clojure.lang.IPersistentMap)this,other);
}
public override clojure.lang.IPersistentMap meta() {
return (clojure.lang.IPersistentMap)__meta;
}
public override clojure.lang.IObj withMeta(clojure.lang.IPersistentMap newMeta) {
// Copies the fields, the extra keys and both hash values unchanged, replacing only the metadata.
// This goes through the seven-argument call site sf1.
return (clojure.lang.IObj)(__interop_ctor_19384(typeof(datascript.parser.Function), fn,args,binding,newMeta,__extmap,__hash,__hasheq));
}
public static DeftypeBase.datascript.parser.Function19356 __interop_ctor_19384(System.Type type, object fnValue, object argsValue, object bindingValue, object meta, object extmap, int hash, int hasheq) {
var site = __InternalDynamicExpressionInits_19382.sf1;
return (DeftypeBase.datascript.parser.Function19356)site.Target.Invoke(site, type, fnValue, argsValue, bindingValue, meta, extmap, hash, hasheq);
}
public override object valAt(object key) {
// Passes null as the notFound value, so an absent key and a field holding null look the same to
// the caller.
return this.valAt(key,null);
}
public override object valAt(object key,object notFound) {
// Picks a bucket from 0 to 3 as (hash >> 1) & 3 of the key, then confirms the match by reference
// against the interned field keyword. No field keyword sits in bucket 2, so keys landing there
// always fall through.
object k = (key);int bucket= (int)(clojure.lang.Util.hash((object)(k)))>>1&3;switch(bucket){
case 0:if(((k) == (object)(const__2))){
return (object)(binding);
}
break;
case (int)1:if(((k) == (object)(const__1))){
return (object)(args);
}
break;
case (int)3:if(((k) == (object)(const__0))){
return (object)(fn);
}
break;
}

// Any key that is not a field is looked up in __extmap. When __extmap is null, notFound is
// returned directly.
return __extmap != null?clojure.lang.RT.get(__extmap,key,notFound):(object)(notFound);
}
public override clojure.lang.ILookupThunk getLookupThunk(clojure.lang.Keyword key) {
// Each thunk is built with the concrete class of this object, found through clojure.core/class.
object type = ((clojure.lang.IFn)(const__25.getRawRoot())).invoke(((object)this));
// Uses the same bucket-and-reference dispatch as valAt. Keys held in __extmap get no thunk, so the
// method returns null for them.
object k = (key);int bucket= (int)(clojure.lang.Util.hash((object)(k)))>>1&3;switch(bucket){
case 0:if(((k) == (object)(const__2))){
return new BindingLookupThunk(null,type);
}
break;
case (int)1:if(((k) == (object)(const__1))){
return new ArgsLookupThunk(null,type);
}
break;
case (int)3:if(((k) == (object)(const__0))){
return new FnLookupThunk(null,type);
}
break;
}

return null;
}
/// <summary>
/// The three fields always count, even when they hold null, and RT.count gives 0 for a null
/// __extmap. Example: one extra key gives 3 + 1 = 4.
/// </summary>
public override int count() {return clojure.lang.RT.intCast(clojure.lang.Numbers.add(3,(long)clojure.lang.RT.count(__extmap)));
}
/// <summary>
/// Throws, because an instance cannot exist without its three fields.
/// </summary>
public override clojure.lang.IPersistentCollection empty() {throw new System.InvalidOperationException(System.Convert.ToString(((clojure.lang.IFn)(const__27.getRawRoot())).invoke("Can't create empty: ","datascript.parser.Function")));
}
public override clojure.lang.IPersistentMap cons(object entry) {
// Invokes the imap-cons var itself, which calls its current root with this instance and the entry.
return (clojure.lang.IPersistentMap)(((clojure.lang.IFn)(const__10)).invoke(((object)this),entry));
}
public override clojure.lang.IMapEntry entryAt(object key) {
// Uses this object as the notFound sentinel, so a field that holds null still produces an entry.
// The method returns null only when the key is truly absent.
object value = this.valAt(key,((object)this));if((!(clojure.lang.Util.identical(((object)this),value))))
{
return (clojure.lang.IMapEntry)clojure.lang.MapEntry.create(key,value);
}
else
{
return null;
}
}
/// <summary>
/// Lists the three field entries in order fn, args, binding, followed by the extra entries. The
/// sequence therefore always has at least three entries.
/// </summary>
public override clojure.lang.ISeq seq() {return (clojure.lang.ISeq)(((clojure.lang.IFn)(const__21.getRawRoot())).invoke(((clojure.lang.IFn)(const__22.getRawRoot())).invoke((clojure.lang.Tuple.create(clojure.lang.MapEntry.create((const__0),fn),clojure.lang.MapEntry.create((const__1),args),clojure.lang.MapEntry.create((const__2),binding))),__extmap)));
}
public override System.Collections.Generic.IEnumerator<clojure.lang.IMapEntry> __n340d4d2c9f7d68221693fc07() {
// Enumerates the fields in the order of the key vector const__20, then the extra entries through
// the __extmap iterator.
return (System.Collections.Generic.IEnumerator<clojure.lang.IMapEntry>)(object)new clojure.lang.RecordEnumerable(((clojure.lang.ILookup)this),((clojure.lang.IPersistentVector)const__20),clojure.lang.RT.iter(__extmap)).GetEnumerator();
}
public override clojure.lang.IPersistentMap assoc(object key,object val) {
// Tests the key against :fn, :args and :binding in that order. A value that is null or false
// counts as "not identical", which moves on to the next test.
var identical = const__12.getRawRoot();object test;if(((test = ((object)((clojure.lang.IFn)(identical)).invoke(((object)const__0),key)))==null || ((test) is bool && !(bool)test))){
if(((test = ((object)((clojure.lang.IFn)(identical)).invoke(((object)const__1),key)))==null || ((test) is bool && !(bool)test))){
if(((test = ((object)((clojure.lang.IFn)(identical)).invoke(((object)const__2),key)))==null || ((test) is bool && !(bool)test))){
// The key matched no field, so it is added to or replaced in __extmap through clojure.core/assoc.
// The fields and metadata are kept.
return (clojure.lang.IPersistentMap)((__interop_ctor_19388(typeof(datascript.parser.Function),fn,args,binding,__meta,((clojure.lang.IFn)(const__13.getRawRoot())).invoke(__extmap,key,val))));
}
else
{
// The key is :binding, so only binding is replaced. The hash values are not passed on, so the new
// instance starts with zero.
return (clojure.lang.IPersistentMap)((__interop_ctor_19387(typeof(datascript.parser.Function),fn,args,val,__meta,__extmap)));
}
}
else
{
// The key is :args, so only args is replaced with val.
return (clojure.lang.IPersistentMap)((__interop_ctor_19386(typeof(datascript.parser.Function),fn,val,binding,__meta,__extmap)));
}
}
else
{
// The key is :fn, so only fn is replaced with val.
return (clojure.lang.IPersistentMap)((__interop_ctor_19385(typeof(datascript.parser.Function),val,args,binding,__meta,__extmap)));
}
}
/// <summary>
/// Each of these four helpers has its own call site (sf2 to sf5), one for each branch of assoc, and
/// all use the five-argument shape.
/// </summary>
public static DeftypeBase.datascript.parser.Function19356 __interop_ctor_19385(System.Type type, object fnValue, object argsValue, object bindingValue, object meta, object extmap) {
var site = __InternalDynamicExpressionInits_19382.sf2;
return (DeftypeBase.datascript.parser.Function19356)site.Target.Invoke(site, type, fnValue, argsValue, bindingValue, meta, extmap);
}
public static DeftypeBase.datascript.parser.Function19356 __interop_ctor_19386(System.Type type, object fnValue, object argsValue, object bindingValue, object meta, object extmap) {
var site = __InternalDynamicExpressionInits_19382.sf3;
return (DeftypeBase.datascript.parser.Function19356)site.Target.Invoke(site, type, fnValue, argsValue, bindingValue, meta, extmap);
}
public static DeftypeBase.datascript.parser.Function19356 __interop_ctor_19387(System.Type type, object fnValue, object argsValue, object bindingValue, object meta, object extmap) {
var site = __InternalDynamicExpressionInits_19382.sf4;
return (DeftypeBase.datascript.parser.Function19356)site.Target.Invoke(site, type, fnValue, argsValue, bindingValue, meta, extmap);
}
public static DeftypeBase.datascript.parser.Function19356 __interop_ctor_19388(System.Type type, object fnValue, object argsValue, object bindingValue, object meta, object extmap) {
var site = __InternalDynamicExpressionInits_19382.sf5;
return (DeftypeBase.datascript.parser.Function19356)site.Target.Invoke(site, type, fnValue, argsValue, bindingValue, meta, extmap);
}
/// <summary>
/// Throws when containsKey reports the key, whether it is a field or an extra key. Otherwise it
/// behaves like assoc.
/// </summary>
public override clojure.lang.IPersistentMap assocEx(object key,object val) {if((this.containsKey(key)))
{
throw new System.Exception(System.Convert.ToString("Key already present"));
}
else
{
return this.assoc(key,val);
}
}
public override clojure.lang.IPersistentMap without(object key) {
// Checks whether the key is one of the three field keys, using the set in const__15.
object isField = ((clojure.lang.IFn)(const__14.getRawRoot())).invoke(((object)const__15),key);
if(((isField == null || ((isField) is bool && !(bool)isField)))){
// A non-field key is removed from __extmap. not-empty turns an emptied map into null, and the
// instance type is kept.
return (clojure.lang.IPersistentMap)((__interop_ctor_19389(typeof(datascript.parser.Function),fn,args,binding,__meta,((clojure.lang.IFn)(const__19.getRawRoot())).invoke(((clojure.lang.IFn)(const__16.getRawRoot())).invoke(__extmap,key)))));
}
else
{
// Removing a field cannot leave a valid instance. Instead, every entry is poured into an empty
// PersistentArrayMap, the metadata is reattached, and the key is removed. The result is a plain
// map, not a Function.
return (clojure.lang.IPersistentMap)(((clojure.lang.IFn)(const__16.getRawRoot())).invoke(((clojure.lang.IFn)(const__17.getRawRoot())).invoke(((clojure.lang.IFn)(const__18.getRawRoot())).invoke(((object)clojure.lang.PersistentArrayMap.EMPTY),((object)this)),__meta),key));
}
}
public static DeftypeBase.datascript.parser.Function19356 __interop_ctor_19389(System.Type type, object fnValue, object argsValue, object bindingValue, object meta, object extmap) {
var site = __InternalDynamicExpressionInits_19382.sf6;
return (DeftypeBase.datascript.parser.Function19356)site.Target.Invoke(site, type, fnValue, argsValue, bindingValue, meta, extmap);
}
/// <summary>
/// Uses the same three-way dispatch as assoc but returns an Associative, with its own call sites
/// sf7 to sf10 for the four branches.
/// </summary>
public override clojure.lang.Associative __n91bdb72e71ba818ea9b6e136(object key,object val) {
var identical = const__12.getRawRoot();object test;if(((test = ((object)((clojure.lang.IFn)(identical)).invoke(((object)const__0),key)))==null || ((test) is bool && !(bool)test))){
if(((test = ((object)((clojure.lang.IFn)(identical)).invoke(((object)const__1),key)))==null || ((test) is bool && !(bool)test))){
if(((test = ((object)((clojure.lang.IFn)(identical)).invoke(((object)const__2),key)))==null || ((test) is bool && !(bool)test))){
return (clojure.lang.Associative)((__interop_ctor_19393(typeof(datascript.parser.Function),fn,args,binding,__meta,((clojure.lang.IFn)(const__13.getRawRoot())).invoke(__extmap,key,val))));
}
else
{
return (clojure.lang.Associative)((__interop_ctor_19392(typeof(datascript.parser.Function),fn,args,val,__meta,__extmap)));
}
}
else
{
return (clojure.lang.Associative)((__interop_ctor_19391(typeof(datascript.parser.Function),fn,val,binding,__meta,__extmap)));
}
}
else
{
return (clojure.lang.Associative)((__interop_ctor_19390(typeof(datascript.parser.Function),val,args,binding,__meta,__extmap)));
}
}
public static DeftypeBase.datascript.parser.Function19356 __interop_ctor_19390(System.Type type, object fnValue, object argsValue, object bindingValue, object meta, object extmap) {
var site = __InternalDynamicExpressionInits_19382.sf7;
return (DeftypeBase.datascript.parser.Function19356)site.Target.Invoke(site, type, fnValue, argsValue, bindingValue, meta, extmap);
}
public static DeftypeBase.datascript.parser.Function19356 __interop_ctor_19391(System.Type type, object fnValue, object argsValue, object bindingValue, object meta, object extmap) {
var site = __InternalDynamicExpressionInits_19382.sf8;
return (DeftypeBase.datascript.parser.Function19356)site.Target.Invoke(site, type, fnValue, argsValue, bindingValue, meta, extmap);
}
public static DeftypeBase.datascript.parser.Function19356 __interop_ctor_19392(System.Type type, object fnValue, object argsValue, object bindingValue, object meta, object extmap) {
var site = __InternalDynamicExpressionInits_19382.sf9;
return (DeftypeBase.datascript.parser.Function19356)site.Target.Invoke(site, type, fnValue, argsValue, bindingValue, meta, extmap);
}
public static DeftypeBase.datascript.parser.Function19356 __interop_ctor_19393(System.Type type, object fnValue, object argsValue, object bindingValue, object meta, object extmap) {
var site = __InternalDynamicExpressionInits_19382.sf10;
return (DeftypeBase.datascript.parser.Function19356)site.Target.Invoke(site, type, fnValue, argsValue, bindingValue, meta, extmap);
}
/// <summary>
/// Returns the same 3-plus-extra-keys total as count().
/// </summary>
public override int __n143e375b54a12c364671503c() {
return clojure.lang.RT.intCast(clojure.lang.Numbers.add(3,(long)clojure.lang.RT.count(__extmap)));
}
/// <summary>
/// Delegates to imap-cons, the same way cons does.
/// </summary>
public override clojure.lang.IPersistentCollection __n63652787d44f2f4dfe36c090(object entry) {
return (clojure.lang.IPersistentCollection)(((clojure.lang.IFn)(const__10)).invoke(((object)this),entry));
}
/// <summary>
/// Returns the same total as count().
/// </summary>
public override int __n95c1fc031f3a645cd146716e() {
return clojure.lang.RT.intCast(clojure.lang.Numbers.add(3,(long)clojure.lang.RT.count(__extmap)));
}
public override int get_Count() {
return this.count();
}
/// <summary>
/// The instance is immutable, so these three properties report true.
/// </summary>
public override bool get_IsFixedSize() {
return clojure.lang.RT.booleanCast((object)(true));
}
public override bool get_IsReadOnly() {
return clojure.lang.RT.booleanCast((object)(true));
}
public override bool get_IsSynchronized() {
return clojure.lang.RT.booleanCast((object)(true));
}
public override object get_Item(object key) {
return this.valAt(key);
}
/// <summary>
/// Mutation through the IDictionary interface is refused. Changes must go through assoc or without,
/// which return new objects.
/// </summary>
public override void set_Item(object key,object value){
throw new System.NotSupportedException();
}
public override void Remove(object key){
throw new System.NotSupportedException();
}
public override System.Collections.ICollection get_Keys() {
// Collects the keys into a set, the three field keys plus any extra keys.
return (System.Collections.ICollection)(((clojure.lang.IFn)(const__4.getRawRoot())).invoke(((clojure.lang.IFn)(const__6.getRawRoot())).invoke(((object)this))));
}
public override object get_SyncRoot() {
return this;
}
public override System.Collections.ICollection get_Values() {
// Because the values pass through set, equal values collapse to one element. The collection can
// therefore be smaller than count().
return (System.Collections.ICollection)(((clojure.lang.IFn)(const__4.getRawRoot())).invoke(((clojure.lang.IFn)(const__5.getRawRoot())).invoke(((object)this))));
}
public override void Add(object key,object value){
throw new System.NotSupportedException();
}
public override void Clear(){
throw new System.NotSupportedException();
}
public override bool Contains(object key) {
return this.containsKey(key);
}
/// <summary>
/// Copying into an array is refused with InvalidOperationException.
/// </summary>
public override void CopyTo(System.Array array,int index){
throw new System.InvalidOperationException();
}
public override System.Collections.IDictionaryEnumerator __n963379ade8952e488784a616() {
// Wraps this instance, viewed as an IDictionary, in an ImmutableDictionaryEnumerator.
return new clojure.lang.Runtime.ImmutableDictionaryEnumerator((System.Collections.IDictionary)(this));
}
public override System.Collections.IEnumerator __n6444e0aa272a36d38da71428() {
// Same walk as the generic enumerator, with the fields in the order of const__3 followed by the
// extra entries.
return (System.Collections.IEnumerator)new clojure.lang.RecordEnumerable(((clojure.lang.ILookup)this),((clojure.lang.IPersistentVector)const__3),clojure.lang.RT.iter(__extmap)).GetEnumerator();
}
public override bool HasArity(int arity) {
// Reports false for every arity.
return false;
}
} }
namespace DeftypeBase.datascript.parser {
public abstract partial class RuleExpr19426 : clojure.lang.IObj, clojure.lang.IPersistentMap, clojure.lang.Associative, global::datascript.parser.ITraversable, clojure.lang.ILookup, clojure.lang.IPersistentCollection, System.Collections.IDictionary, clojure.lang.IRecord, clojure.lang.IHashEq, clojure.lang.IKeywordLookup, clojure.lang.Counted {
/// <summary>
/// The parameterless constructor leaves every field at its default value.
/// </summary>
public RuleExpr19426(){}
/// <summary>
/// Stores all seven values as given, including both hash values.
/// </summary>
public RuleExpr19426(object source ,object name ,object args ,object meta ,object extmap ,int hash ,int hasheq ){
    this.source = source;
    this.name = name;
    this.args = args;
    this.__meta = meta;
    this.__extmap = extmap;
    this.__hash = hash;
    this.__hasheq = hasheq;
    }
    /// <summary>
    /// Sets only the three data fields. Metadata and extra keys become null, and both hash values
    /// become zero.
    /// </summary>
    public RuleExpr19426(object source ,object name ,object args ){
    this.source = source;
    this.name = name;
    this.args = args;
    this.__meta = null;
    this.__extmap = null;
    this.__hash = 0;
    this.__hasheq = 0;
    }
    /// <summary>
    /// Stores metadata and extra keys but resets both hash values to zero.
    /// </summary>
    public RuleExpr19426(object source ,object name ,object args ,object meta ,object extmap ){
    this.source = source;
    this.name = name;
    this.args = args;
    this.__meta = meta;
    this.__extmap = extmap;
    this.__hash = 0;
    this.__hasheq = 0;
    }
} }
