/*
 * Represents a parsed rule as an immutable map-like record with two fixed fields, name and
 * branches, plus an extension map for any other keys. It implements the persistent map, dictionary
 * and traversal contracts over these. Lookups check the two field keywords first and fall back to
 * the extension map. Updates never change this instance: they build a new one through a dynamic
 * call site, and removing a field key turns the result into a plain map. The traversal methods
 * hand name and branches to datascript.parser functions reached through Vars set up in the static
 * constructor.
 */
using System;

namespace datascript {
namespace parser {
#region Deftype



[Serializable()]
public class Rule : DeftypeBase.datascript.parser.Rule19951, clojure.lang.IObj, clojure.lang.IPersistentMap, clojure.lang.Associative, ITraversable, clojure.lang.ILookup, clojure.lang.IPersistentCollection, System.Collections.IDictionary, clojure.lang.IRecord, clojure.lang.IHashEq, clojure.lang.IKeywordLookup, clojure.lang.Counted

{
/// <summary>
/// Keyword for the name field. valAt, getLookupThunk and assoc compare it by reference, which works
/// because RT.keyword returns interned keywords.
/// </summary>
public static clojure.lang.Keyword const__0;

public static clojure.lang.Keyword const__1;

public static clojure.lang.AFn const__2;

public static clojure.lang.Var const__3;

public static clojure.lang.Var const__4;

public static clojure.lang.Var const__5;

public static clojure.lang.Var const__6;

public static object const__7;

public static clojure.lang.Var const__8;

public static clojure.lang.Var const__9;

public static object const__10;

public static clojure.lang.Var const__11;

public static clojure.lang.Var const__12;

public static clojure.lang.Var const__13;

public static clojure.lang.AFn const__14;

public static clojure.lang.Var const__15;

public static clojure.lang.Var const__16;

public static clojure.lang.Var const__17;

public static clojure.lang.Var const__18;

public static clojure.lang.AFn const__19;

public static clojure.lang.Var const__20;

public static clojure.lang.Var const__21;

public static clojure.lang.Var const__22;

public static clojure.lang.Var const__23;

public static clojure.lang.Var const__24;

public static clojure.lang.Var const__25;

public static clojure.lang.Var const__26;

public static object const__27;

public static clojure.lang.Var const__28;

public static clojure.lang.Var const__29;

public static clojure.lang.Var const__30;

public static clojure.lang.Var const__31;

public static object const__32;

public static clojure.lang.Var const__33;

public static clojure.lang.Var const__34;

public static clojure.lang.Var const__35;

public static clojure.lang.Var const__36;

/// <summary>
/// Resolves the keywords, field-key collections and Vars once per type. Each call dereferences a
/// Var with getRawRoot, so a later redefinition of the function is picked up.
/// </summary>
static  Rule()
{
const__0 = clojure.lang.RT.keyword(null, "name");
const__1 = clojure.lang.RT.keyword(null, "branches");
const__2 = (clojure.lang.AFn)clojure.lang.Tuple.create(clojure.lang.RT.keyword(null,"name"),clojure.lang.RT.keyword(null,"branches"));
const__3 = clojure.lang.RT.var("clojure.core","set");
const__4 = clojure.lang.RT.var("clojure.core","vals");
const__5 = clojure.lang.RT.var("clojure.core","keys");
const__6 = clojure.lang.RT.var("clojure.core","+");
const__7 = (object)2;
const__8 = clojure.lang.RT.var("clojure.core","count");
const__9 = clojure.lang.RT.var("clojure.core","imap-cons");
const__10 = (object)2;
const__11 = clojure.lang.RT.var("clojure.core","identical?");
const__12 = clojure.lang.RT.var("clojure.core","assoc");
const__13 = clojure.lang.RT.var("clojure.core","contains?");
// Set of both field keywords, used by without to tell field keys from extension keys.
const__14 = (clojure.lang.AFn)clojure.lang.PersistentHashSet.create(const__0,const__1);
const__15 = clojure.lang.RT.var("clojure.core","dissoc");
const__16 = clojure.lang.RT.var("clojure.core","with-meta");
const__17 = clojure.lang.RT.var("clojure.core","into");
const__18 = clojure.lang.RT.var("clojure.core","not-empty");
// Field keywords in declaration order, which fixes the order in which the typed enumerator yields
// fields before extension entries.
const__19 = (clojure.lang.AFn)clojure.lang.Tuple.create(const__0,const__1);
const__20 = clojure.lang.RT.var("clojure.core","seq");
const__21 = clojure.lang.RT.var("clojure.core","concat");
const__22 = clojure.lang.RT.var("clojure.core","not");
const__23 = clojure.lang.RT.var("clojure.core","boolean");
const__24 = clojure.lang.RT.var("clojure.core","class");
const__25 = clojure.lang.RT.var("clojure.core","=");
const__26 = clojure.lang.RT.var("clojure.core","str");
const__27 = (object)2;
const__28 = clojure.lang.RT.var("clojure.core","get");
const__29 = clojure.lang.RT.var("clojure.core","zero?");
const__30 = clojure.lang.RT.var("clojure.core","int");
const__31 = clojure.lang.RT.var("clojure.core","bit-xor");
const__32 = (object)591846148;
const__33 = clojure.lang.RT.var("datascript.parser","postwalk");
const__34 = clojure.lang.RT.var("clojure.core","meta");
const__35 = clojure.lang.RT.var("datascript.parser","collect");
const__36 = clojure.lang.RT.var("datascript.parser","collect-vars-acc");
}

/// <summary>
/// Full constructor that passes the cached hash values through unchanged, which withMeta relies on
/// to keep them.
/// </summary>
public Rule(object name,object branches,object meta,object extmap,int hash,int hasheq) : base(name,branches,meta,extmap,hash,hasheq)
{
}

/// <summary>
/// Starts with no metadata, no extension map and zero hash caches.
/// </summary>
public Rule(object name,object branches) : this(name,branches,null,null,0,0)
{
}

public Rule(object name,object branches,object meta,object extmap) : this(name,branches,meta,extmap,0,0)
{
}

/// <summary>
/// Field names as symbols, in constructor argument order.
/// </summary>
public static clojure.lang.IPersistentVector getBasis()
{
return clojure.lang.Tuple.create(clojure.lang.Symbol.intern(null,"name"),clojure.lang.Symbol.intern(null,"branches"));
}

/// <summary>
/// Builds a Rule from any map: name and branches are read (null when absent) and removed, and
/// whatever remains becomes the extension map. seqOrElse turns an empty remainder into null, so a
/// map with only :name and :branches gives no extension map, while an extra :x 1 is kept as the
/// extension map.
/// </summary>
public static  Rule create(clojure.lang.IPersistentMap vals)
{
clojure.lang.Keyword key;
object name = ((clojure.lang.ILookup)vals).valAt((key=clojure.lang.Keyword.intern("name")),null);
vals = ((clojure.lang.IPersistentMap)vals).without(key);
object branches = ((clojure.lang.ILookup)vals).valAt((key=clojure.lang.Keyword.intern("branches")),null);
vals = ((clojure.lang.IPersistentMap)vals).without(key);
return new Rule(name,branches,null,(object)clojure.lang.RT.seqOrElse(vals),0,0);
}

/// <summary>
/// Threads the accumulator through collect-vars-acc twice, first over name and then over branches,
/// so variables from name are gathered first.
/// </summary>
public override object _collect_vars(object acc)
{
return ((clojure.lang.IFn)const__36.getRawRoot()).invoke(((clojure.lang.IFn)const__36.getRawRoot()).invoke(acc,name),branches);
}

/// <summary>
/// Runs collect over name with the incoming accumulator, and that result seeds the pass over
/// branches.
/// </summary>
public override object _collect(object pred,object acc)
{
return ((clojure.lang.IFn)const__35.getRawRoot()).invoke(pred,branches,((clojure.lang.IFn)const__35.getRawRoot()).invoke(pred,name,acc));
}

/// <summary>
/// Rebuilds the rule from the walked name and branches. Only these two values are passed, so the
/// new instance has no extension map, and metadata is reattached afterwards.
/// </summary>
public override object _postwalk(object fn)
{
object walked = __interop_ctor_19972(typeof(Rule), (object)((clojure.lang.IFn)const__33.getRawRoot()).invoke(name,fn), (object)((clojure.lang.IFn)const__33.getRawRoot()).invoke(branches,fn));
object metadata = ((clojure.lang.IFn)const__34.getRawRoot()).invoke(this);
// Metadata is reapplied only when it is truthy (neither null nor false); otherwise the walked
// value is returned as built.
object result = (metadata != null? (!(metadata is bool) || (bool)metadata?(object)((clojure.lang.IFn)const__16.getRawRoot()).invoke(walked,metadata):(object)walked):(object)walked);
return result;
}

/// <summary>
/// Creates an instance of the given type from two field values through a cached dynamic call site
/// and casts it to the base record type.
/// </summary>
public static DeftypeBase.datascript.parser.Rule19951 __interop_ctor_19972(System.Type type,object __temp_1,object __temp_2)
{
var site = __InternalDynamicExpressionInits_19971.sf0;
return (DeftypeBase.datascript.parser.Rule19951)site.Target.Invoke(site,type,__temp_1,__temp_2);
}

/// <summary>
/// Uses map equality, so a Rule equals any map holding the same keys and values, not only another
/// Rule.
/// </summary>
public override bool Equals(object obj)
{
return clojure.lang.APersistentMap.mapEquals((clojure.lang.IPersistentMap)this,obj);
}

public override clojure.lang.IPersistentMap meta()
{
return (clojure.lang.IPersistentMap)__meta;
}

/// <summary>
/// Returns a copy with new metadata, carrying over the fields, the extension map and both cached
/// hashes unchanged.
/// </summary>
public override clojure.lang.IObj withMeta(clojure.lang.IPersistentMap meta)
{
return (clojure.lang.IObj)__interop_ctor_19973(typeof(Rule), (object)name, (object)branches, (object)meta, (object)__extmap, (int)__hash, (int)__hasheq);
}

public static DeftypeBase.datascript.parser.Rule19951 __interop_ctor_19973(System.Type type,object __temp_1,object __temp_2,object __temp_3,object __temp_4,int __temp_5,int __temp_6)
{
var site = __InternalDynamicExpressionInits_19971.sf1;
return (DeftypeBase.datascript.parser.Rule19951)site.Target.Invoke(site,type,__temp_1,__temp_2,__temp_3,__temp_4,__temp_5,__temp_6);
}

public override object valAt(object k)
{
return (this).valAt(k,null);
}

/// <summary>
/// Branches on the low bit of the key's hash before the reference check, so each field keyword is
/// tested only in its own bucket. Any other key is looked up in the extension map with the caller's
/// notFound.
/// </summary>
public override object valAt(object k,object notFound)
{
object kw = k;
object result;
int bucket = clojure.lang.Util.hash(kw) >> 0 & 1;
if(bucket == 0 && kw == (object)const__1)
{
result = branches;
}
else if(bucket == 1 && kw == (object)const__0)
{
result = name;
}
else
{
// RT.get on a null extension map yields notFound.
result = clojure.lang.RT.get(__extmap,k,notFound);
}
return result;
}

/// <summary>
/// Offers a dedicated lookup thunk, built with this record's class, for each of the two field
/// keywords. For any other keyword it returns null and leaves the lookup to the caller.
/// </summary>
public override clojure.lang.ILookupThunk getLookupThunk(clojure.lang.Keyword k)
{
object gclass = ((clojure.lang.IFn)const__24.getRawRoot()).invoke(this);
object kw = (object)k;
object thunk;
int bucket = clojure.lang.Util.hash(kw) >> 0 & 1;
if(bucket == 0 && kw == (object)const__1)
{
thunk = new BranchesLookupThunk((clojure.lang.IPersistentMap)null,gclass);
}
else if(bucket == 1 && kw == (object)const__0)
{
thunk = new NameLookupThunk((clojure.lang.IPersistentMap)null,gclass);
}
else
{
thunk = null;
}
return (clojure.lang.ILookupThunk)thunk;
}

/// <summary>
/// Counts the two fixed fields plus the extension map's size. A null extension map counts as zero,
/// so a bare Rule reports 2.
/// </summary>
public override int count()
{
return clojure.lang.RT.intCast(clojure.lang.Numbers.add(2L,(long)clojure.lang.RT.count(__extmap)));
}

public override clojure.lang.IPersistentCollection empty()
{
// Always throws, because a Rule always carries its two fields and cannot be empty.
throw new System.InvalidOperationException((string)((clojure.lang.IFn)const__26.getRawRoot()).invoke("Can't create empty: ","datascript.parser.Rule"));
}

/// <summary>
/// Invokes the imap-cons Var itself, which dereferences its root at call time.
/// </summary>
public override clojure.lang.IPersistentMap cons(object entry)
{
return (clojure.lang.IPersistentMap)((clojure.lang.IFn)const__9).invoke(this,entry);
}

/// <summary>
/// Passes the record itself as the notFound sentinel, so a key present with a null value still
/// yields an entry. Null is returned only when valAt hands back this object.
/// </summary>
public override clojure.lang.IMapEntry entryAt(object k)
{
object found = this.valAt(k,this);
object entry = (object)(!clojure.lang.Util.identical(this,found)?(object)clojure.lang.MapEntry.create(k,found):null);
return (clojure.lang.IMapEntry)entry;
}

/// <summary>
/// Lists the name and branches entries first, then the extension entries in the extension map's own
/// order.
/// </summary>
public override clojure.lang.ISeq seq()
{
return (clojure.lang.ISeq)((clojure.lang.IFn)const__20.getRawRoot()).invoke(((clojure.lang.IFn)const__21.getRawRoot()).invoke(clojure.lang.Tuple.create(clojure.lang.MapEntry.create(const__0,name),clojure.lang.MapEntry.create(const__1,branches)),__extmap));
}

/// <summary>
/// Reads the field keywords from const__19 through this object's lookup, then continues with the
/// extension map's iterator.
/// </summary>
System.Collections.Generic.IEnumerator<clojure.lang.IMapEntry> System.Collections.Generic.IEnumerable<clojure.lang.IMapEntry>.GetEnumerator()
{
return (System.Collections.Generic.IEnumerator<clojure.lang.IMapEntry>)(new clojure.lang.RecordEnumerable((clojure.lang.ILookup)this,(clojure.lang.IPersistentVector)const__19,(System.Collections.IEnumerator)clojure.lang.RT.iter(__extmap))).GetEnumerator();
}

/// <summary>
/// A name or branches key replaces that field in a new instance that keeps the metadata and
/// extension map; any other key is added to the extension map with assoc. Each case builds through
/// its own four-argument call site, and the cached hashes are not passed on.
/// </summary>
public override clojure.lang.IPersistentMap assoc(object k,object val)
{
object identical = const__11.getRawRoot();
object kw = k;
object matches;
object result;
// The identical? result is treated as Clojure truth, so only null or false count as no match.
if((matches = ((clojure.lang.IFn)identical).invoke(const__0,kw)) != null && (!(matches is bool) || (bool)matches))
{
result = __interop_ctor_19974(typeof(Rule), val, (object)branches, (object)__meta, (object)__extmap);
}
else
{
matches = ((clojure.lang.IFn)identical).invoke(const__1,kw);
result = matches == null || matches is bool && !(bool)matches?(object)__interop_ctor_19976(typeof(Rule), (object)name, (object)branches, (object)__meta, (object)((clojure.lang.IFn)const__12.getRawRoot()).invoke(__extmap,k,val)):(object)__interop_ctor_19975(typeof(Rule), (object)name, val, (object)__meta, (object)__extmap);
}
return (clojure.lang.IPersistentMap)result;
}

public static DeftypeBase.datascript.parser.Rule19951 __interop_ctor_19974(System.Type type,object __temp_1,object __temp_2,object __temp_3,object __temp_4)
{
var site = __InternalDynamicExpressionInits_19971.sf2;
return (DeftypeBase.datascript.parser.Rule19951)site.Target.Invoke(site,type,__temp_1,__temp_2,__temp_3,__temp_4);
}

public static DeftypeBase.datascript.parser.Rule19951 __interop_ctor_19975(System.Type type,object __temp_1,object __temp_2,object __temp_3,object __temp_4)
{
var site = __InternalDynamicExpressionInits_19971.sf3;
return (DeftypeBase.datascript.parser.Rule19951)site.Target.Invoke(site,type,__temp_1,__temp_2,__temp_3,__temp_4);
}

public static DeftypeBase.datascript.parser.Rule19951 __interop_ctor_19976(System.Type type,object __temp_1,object __temp_2,object __temp_3,object __temp_4)
{
var site = __InternalDynamicExpressionInits_19971.sf4;
return (DeftypeBase.datascript.parser.Rule19951)site.Target.Invoke(site,type,__temp_1,__temp_2,__temp_3,__temp_4);
}

/// <summary>
/// Throws when containsKey reports the key; otherwise it behaves like assoc.
/// </summary>
public override clojure.lang.IPersistentMap assocEx(object k,object v)
{
if((this).containsKey(k))
{
throw new Exception(("Key already present"));
}
return this.assoc(k,v);
}

/// <summary>
/// Removing an extension key keeps a Rule, and not-empty turns an emptied extension map into null.
/// Removing name or branches cannot keep a Rule, so the entries are poured into an empty array map,
/// metadata is reapplied and the key is dissociated, giving a plain map.
/// </summary>
public override clojure.lang.IPersistentMap without(object k)
{
object isField = ((clojure.lang.IFn)const__13.getRawRoot()).invoke(const__14,k);
return (clojure.lang.IPersistentMap)((isField == null || isField is bool && !(bool)isField?(object)__interop_ctor_19977(typeof(Rule), (object)name, (object)branches, (object)__meta, (object)((clojure.lang.IFn)const__18.getRawRoot()).invoke(((clojure.lang.IFn)const__15.getRawRoot()).invoke(__extmap,k))):(object)((clojure.lang.IFn)const__15.getRawRoot()).invoke(((clojure.lang.IFn)const__16.getRawRoot()).invoke(((clojure.lang.IFn)const__17.getRawRoot()).invoke(clojure.lang.PersistentArrayMap.EMPTY,this),__meta),k)));
}

public static DeftypeBase.datascript.parser.Rule19951 __interop_ctor_19977(System.Type type,object __temp_1,object __temp_2,object __temp_3,object __temp_4)
{
var site = __InternalDynamicExpressionInits_19971.sf5;
return (DeftypeBase.datascript.parser.Rule19951)site.Target.Invoke(site,type,__temp_1,__temp_2,__temp_3,__temp_4);
}

/// <summary>
/// Uses the same dispatch as the public assoc, typed for callers holding Associative, with its own
/// call sites.
/// </summary>
clojure.lang.Associative clojure.lang.Associative.assoc(object k,object val)
{
object identical = const__11.getRawRoot();
object kw = k;
object matches;
object result;
if((matches = ((clojure.lang.IFn)identical).invoke(const__0,kw)) != null && (!(matches is bool) || (bool)matches))
{
result = __interop_ctor_19978(typeof(Rule), val, (object)branches, (object)__meta, (object)__extmap);
}
else
{
matches = ((clojure.lang.IFn)identical).invoke(const__1,kw);
result = matches == null || matches is bool && !(bool)matches?(object)__interop_ctor_19980(typeof(Rule), (object)name, (object)branches, (object)__meta, (object)((clojure.lang.IFn)const__12.getRawRoot()).invoke(__extmap,k,val)):(object)__interop_ctor_19979(typeof(Rule), (object)name, val, (object)__meta, (object)__extmap);
}
return (clojure.lang.Associative)result;
}

public static DeftypeBase.datascript.parser.Rule19951 __interop_ctor_19978(System.Type type,object __temp_1,object __temp_2,object __temp_3,object __temp_4)
{
var site = __InternalDynamicExpressionInits_19971.sf6;
return (DeftypeBase.datascript.parser.Rule19951)site.Target.Invoke(site,type,__temp_1,__temp_2,__temp_3,__temp_4);
}

public static DeftypeBase.datascript.parser.Rule19951 __interop_ctor_19979(System.Type type,object __temp_1,object __temp_2,object __temp_3,object __temp_4)
{
var site = __InternalDynamicExpressionInits_19971.sf7;
return (DeftypeBase.datascript.parser.Rule19951)site.Target.Invoke(site,type,__temp_1,__temp_2,__temp_3,__temp_4);
}

public static DeftypeBase.datascript.parser.Rule19951 __interop_ctor_19980(System.Type type,object __temp_1,object __temp_2,object __temp_3,object __temp_4)
{
var site = __InternalDynamicExpressionInits_19971.sf8;
return (DeftypeBase.datascript.parser.Rule19951)site.Target.Invoke(site,type,__temp_1,__temp_2,__temp_3,__temp_4);
}

/// <summary>
/// Same count as the public count: 2 plus the extension entries.
/// </summary>
int clojure.lang.Counted.count()
{
return clojure.lang.RT.intCast(clojure.lang.Numbers.add(2L,(long)clojure.lang.RT.count(__extmap)));
}

clojure.lang.IPersistentCollection clojure.lang.IPersistentCollection.cons(object entry)
{
return (clojure.lang.IPersistentCollection)((clojure.lang.IFn)const__9).invoke(this,entry);
}

int clojure.lang.IPersistentCollection.count()
{
return clojure.lang.RT.intCast(clojure.lang.Numbers.add(2L,(long)clojure.lang.RT.count(__extmap)));
}

/// <summary>
/// Delegates to the persistent collection count, so dictionary callers see the same number.
/// </summary>
public override int Count
{
get
{
return ((clojure.lang.IPersistentCollection)this).count();
}
}

/// <summary>
/// The dictionary view reports itself as fixed-size and read-only; the mutators below throw
/// NotSupportedException.
/// </summary>
public override bool IsFixedSize
{
get
{
return clojure.lang.RT.booleanCast((object)true);
}
}

public override bool IsReadOnly
{
get
{
return clojure.lang.RT.booleanCast((object)true);
}
}

public override bool IsSynchronized
{
get
{
return clojure.lang.RT.booleanCast((object)true);
}
}

/// <summary>
/// Reads go through valAt with null as notFound, so a missing key and a key holding null look the
/// same.
/// </summary>
public override object this[object k]
{
get
{
return this.valAt(k);
}
set
{
throw new NotSupportedException();
}
}

public override void Remove(object k)
{
throw new NotSupportedException();
}

/// <summary>
/// Gathers the keys into a set.
/// </summary>
public override System.Collections.ICollection Keys
{
get
{
return (System.Collections.ICollection)((clojure.lang.IFn)const__3.getRawRoot()).invoke(((clojure.lang.IFn)const__5.getRawRoot()).invoke(this));
}
}

public override object SyncRoot
{
get
{
return (this);
}
}

/// <summary>
/// Puts the values into a set, so equal values collapse: with name and branches bound to the same
/// value and no extension map, Values holds one element while Count is 2.
/// </summary>
public override System.Collections.ICollection Values
{
get
{
return (System.Collections.ICollection)((clojure.lang.IFn)const__3.getRawRoot()).invoke(((clojure.lang.IFn)const__4.getRawRoot()).invoke(this));
}
}

public override void Add(object k,object v)
{
throw new NotSupportedException();
}

public override void Clear()
{
throw new NotSupportedException();
}

public override bool Contains(object k)
{
return (this).containsKey(k);
}

/// <summary>
/// Throws InvalidOperationException, unlike the other mutators, which throw NotSupportedException.
/// </summary>
public override void CopyTo(System.Array array,int i)
{
throw new InvalidOperationException();
}

/// <summary>
/// Wraps this dictionary in an immutable enumerator over its entries.
/// </summary>
System.Collections.IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator()
{
return (clojure.lang.Runtime.ImmutableDictionaryEnumerator)(new clojure.lang.Runtime.ImmutableDictionaryEnumerator((System.Collections.IDictionary)this));
}

/// <summary>
/// Matches the typed enumerator but is keyed by const__2, a vector of the same two field keywords.
/// </summary>
System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
{
return (System.Collections.IEnumerator)(new clojure.lang.RecordEnumerable((clojure.lang.ILookup)this,(clojure.lang.IPersistentVector)const__2,(System.Collections.IEnumerator)clojure.lang.RT.iter(__extmap))).GetEnumerator();
}

/// <summary>
/// Reports no arity as supported.
/// </summary>
public override bool HasArity(int n)
{
return false;
}
}


#endregion
}
}
