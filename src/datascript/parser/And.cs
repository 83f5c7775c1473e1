/*
 * Implements an immutable, map-like record with one declared field, clauses; any other keys live
 * in a separate extension map. Lookups test for the :clauses keyword first and otherwise fall back
 * to the extension map. assoc, without and withMeta never mutate; they build new instances through
 * the dynamic-constructor helpers. The traversal methods pass clauses to parser functions that are
 * resolved through vars at call time, and postwalk copies this instance's metadata onto the
 * rebuilt result. The .NET IDictionary mutators throw, and every count method returns one plus the
 * size of the extension map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using clojure.lang;
using Tuple = clojure.lang.Tuple;

namespace datascript.parser
{
	[Serializable]
	public partial class And : DeftypeBase.datascript.parser.And19636, IObj, IPersistentMap, Associative, ITraversable, ILookup, IPersistentCollection, IRecord, IHashEq, IKeywordLookup, Counted
	{
		/// <summary>
		/// Interns the keyword and resolves the vars once per type. Methods read each var's root
		/// when they run, so redefining a var's root changes what they invoke.
		/// </summary>
		static And()
		{
			const__0 = clojure.lang.RT.keyword(null, "clauses");
			const__1 = (clojure.lang.AFn)clojure.lang.Tuple.create(clojure.lang.RT.keyword(null, "clauses"));
			const__2 = clojure.lang.RT.var("clojure.core", "set");
			const__3 = clojure.lang.RT.var("clojure.core", "vals");
			const__4 = clojure.lang.RT.var("clojure.core", "keys");
			const__5 = clojure.lang.RT.var("clojure.core", "+");
			const__6 = 1;
			const__7 = clojure.lang.RT.var("clojure.core", "count");
			const__8 = clojure.lang.RT.var("clojure.core", "imap-cons");
			const__9 = 1;
			const__10 = clojure.lang.RT.var("clojure.core", "identical?");
			const__11 = clojure.lang.RT.var("clojure.core", "assoc");
			const__12 = clojure.lang.RT.var("clojure.core", "contains?");
			const__13 = (clojure.lang.AFn)clojure.lang.PersistentHashSet.create(clojure.lang.RT.keyword(null, "clauses"));
			const__14 = clojure.lang.RT.var("clojure.core", "dissoc");
			const__15 = clojure.lang.RT.var("clojure.core", "with-meta");
			const__16 = clojure.lang.RT.var("clojure.core", "into");
			const__17 = clojure.lang.RT.var("clojure.core", "not-empty");
			const__18 = (clojure.lang.AFn)clojure.lang.Tuple.create(clojure.lang.RT.keyword(null, "clauses"));
			const__19 = clojure.lang.RT.var("clojure.core", "seq");
			const__20 = clojure.lang.RT.var("clojure.core", "concat");
			const__21 = clojure.lang.RT.var("clojure.core", "not");
			const__22 = clojure.lang.RT.var("clojure.core", "boolean");
			const__23 = clojure.lang.RT.var("clojure.core", "class");
			const__24 = clojure.lang.RT.var("clojure.core", "=");
			const__25 = clojure.lang.RT.var("clojure.core", "str");
			const__26 = 1;
			const__27 = clojure.lang.RT.var("clojure.core", "get");
			const__28 = clojure.lang.RT.var("clojure.core", "zero?");
			const__29 = clojure.lang.RT.var("clojure.core", "int");
			const__30 = clojure.lang.RT.var("clojure.core", "bit-xor");
			const__31 = 876809667;
			const__32 = clojure.lang.RT.var("datascript.parser", "postwalk");
			const__33 = clojure.lang.RT.var("clojure.core", "meta");
			const__34 = clojure.lang.RT.var("datascript.parser", "collect");
			const__35 = clojure.lang.RT.var("datascript.parser", "collect-vars-acc");
		}

		public And(object clauses, object meta, object extmap, int hash, int hasheq) : base(clauses, meta, extmap, hash, hasheq) { }

		public And(object clauses) : this(clauses, null, null, 0, 0) { }

		public And(object clauses, object meta, object extmap) : this(clauses, meta, extmap, 0, 0) { }

		public static IPersistentVector getBasis()
		{
			return clojure.lang.Tuple.create(clojure.lang.Symbol.intern(null, "clauses"));
		}

		/// <summary>
		/// Builds an instance from a plain map: the :clauses value becomes the field and the
		/// remaining keys become the extension map. seqOrElse turns an emptied map into null.
		/// Example: {:clauses c, :x 1} gives clauses c and extmap {:x 1}, while {:clauses c} gives
		/// extmap null. Metadata starts null and both hashes start at zero.
		/// </summary>
		public static And create(IPersistentMap map)
		{
			Keyword key;
			object clausesValue = ((ILookup)map).valAt(key = clojure.lang.Keyword.intern("clauses"), null);
			map = map.without(key);
			return new And(clausesValue, null, clojure.lang.RT.seqOrElse(map), 0, 0);
		}

		/// <summary>
		/// Passes the accumulator and clauses, in that order, to datascript.parser/collect-vars-acc
		/// and returns whatever that function produces.
		/// </summary>
		public override object _collect_vars(object acc)
		{
			return ((IFn)const__35.getRawRoot()).invoke(acc, clauses);
		}

		/// <summary>
		/// The argument order is pred, clauses, acc; the result is whatever
		/// datascript.parser/collect returns.
		/// </summary>
		public override object _collect(object pred, object acc)
		{
			return ((IFn)const__34.getRawRoot()).invoke(pred, clauses, acc);
		}

		/// <summary>
		/// Rebuilds the instance from the postwalked clauses alone, so the extension map is not
		/// carried over. Metadata is reattached only when it is neither null nor false, which
		/// follows Clojure truthiness.
		/// </summary>
		public override object _postwalk(object f)
		{
			object result = __interop_ctor_19651(typeof(And), ((IFn)const__32.getRawRoot()).invoke(clauses, f));
			object metadata = ((IFn)const__33.getRawRoot()).invoke(this);
			if (metadata != null && (!(metadata is bool) || (bool)metadata))
			{
				return ((IFn)const__15.getRawRoot()).invoke(result, metadata);
			}
			return result;
		}

		/// <summary>
		/// Runs the cached call site sf0 with the target type and the new clauses, then casts the
		/// result to the base type.
		/// </summary>
		public static DeftypeBase.datascript.parser.And19636 __interop_ctor_19651(System.Type type, object clausesValue)
		{
			CallSite<Func<CallSite, System.Type, object, object>> site = __InternalDynamicExpressionInits_19650.sf0;
			return (DeftypeBase.datascript.parser.And19636)site.Target.Invoke(site, type, clausesValue);
		}

		/// <summary>
		/// Compares by map entries, so any map with the same keys and values can compare equal to
		/// this record.
		/// </summary>
		public override bool Equals(object other)
		{
			return APersistentMap.mapEquals(this, other);
		}

		public override IPersistentMap meta()
		{
			return (IPersistentMap)__meta;
		}

		/// <summary>
		/// Keeps clauses, the extension map and both cached hashes, and swaps only the metadata.
		/// </summary>
		public override IObj withMeta(IPersistentMap newMeta)
		{
			return (IObj)__interop_ctor_19652(typeof(And), clauses, newMeta, __extmap, __hash, __hasheq);
		}

		public static DeftypeBase.datascript.parser.And19636 __interop_ctor_19652(System.Type type, object clausesValue, object metaValue, object extmapValue, int hashValue, int hasheqValue)
		{
			CallSite<Func<CallSite, System.Type, object, object, object, int, int, object>> site = __InternalDynamicExpressionInits_19650.sf1;
			return (DeftypeBase.datascript.parser.And19636)site.Target.Invoke(site, type, clausesValue, metaValue, extmapValue, hashValue, hasheqValue);
		}

		public override object valAt(object key)
		{
			return this.valAt(key, null);
		}

		/// <summary>
		/// The hash switch narrows the key cheaply, then reference identity with the interned
		/// :clauses keyword confirms the match. A different key with the same hash falls through to
		/// RT.get on the extension map, which returns notFound when that map is null.
		/// </summary>
		public override object valAt(object key, object notFound)
		{
			switch (clojure.lang.Util.hash(key))
			{
				case 636912439:
				{
					if (key == (object)const__0)
					{
						return clauses;
					}
					break;
				}
			}
			return clojure.lang.RT.get(__extmap, key, notFound);
		}

		/// <summary>
		/// Only :clauses gets a thunk, which captures this instance's runtime class; every other
		/// keyword gets null.
		/// </summary>
		public override ILookupThunk getLookupThunk(Keyword key)
		{
			object type = ((IFn)const__23.getRawRoot()).invoke(this);
			switch (clojure.lang.Util.hash(key))
			{
				case 636912439:
				{
					if ((object)key == (object)const__0)
					{
						return new ClausesLookupThunk(null, type);
					}
					break;
				}
			}
			return null;
		}

		/// <summary>
		/// Counts one for the clauses field, even when its value is null, plus the extension map's
		/// entries. With a null extension map, RT.count gives 0, so the result is 1.
		/// </summary>
		public override int count()
		{
			return clojure.lang.RT.intCast(clojure.lang.Numbers.add(1L, (long)clojure.lang.RT.count(__extmap)));
		}

		/// <summary>
		/// No empty instance can exist because the clauses field is always present; the exception
		/// message names the type.
		/// </summary>
		public override IPersistentCollection empty()
		{
			throw new InvalidOperationException((string)((IFn)const__25.getRawRoot()).invoke("Can't create empty: ", "datascript.parser.And"));
		}

		/// <summary>
		/// Delegates to clojure.core/imap-cons, passing this instance and the entry.
		/// </summary>
		public override IPersistentMap cons(object entry)
		{
			return (IPersistentMap)((IFn)const__8).invoke(this, entry);
		}

		/// <summary>
		/// Uses this instance as the not-found sentinel, so a key mapped to null still yields an
		/// entry; only an absent key returns null.
		/// </summary>
		public override IMapEntry entryAt(object key)
		{
			object value = this.valAt(key, this);
			return !clojure.lang.Util.identical(this, value) ? MapEntry.create(key, value) : null;
		}

		/// <summary>
		/// Yields the :clauses entry first, followed by the extension map's entries in that map's
		/// own order.
		/// </summary>
		public override ISeq seq()
		{
			return (ISeq)((IFn)const__19.getRawRoot()).invoke(((IFn)const__20.getRawRoot()).invoke(Tuple.create(MapEntry.create(const__0, clauses)), __extmap));
		}

		public override IEnumerator<IMapEntry> __n340d4d2c9f7d68221693fc07()
		{
			// Enumerates the field keys in const__18 before iterating the extension map.
			return (IEnumerator<IMapEntry>)(IEnumerator<object>)new RecordEnumerable(this, (IPersistentVector)const__18, (IEnumerator)clojure.lang.RT.iter(__extmap)).GetEnumerator();
		}

		/// <summary>
		/// identical? compares the key with :clauses by reference. A match replaces the field and
		/// keeps the extension map; any other key is assoc'ed into the extension map. Metadata is
		/// kept, but the cached hashes are not passed on. Example: assoc(:x, 1) on an instance with
		/// a null extension map gives extmap {:x 1}.
		/// </summary>
		public override IPersistentMap assoc(object key, object val)
		{
			object isClauses = ((IFn)const__10.getRawRoot()).invoke(const__0, key);
			return (IPersistentMap)(isClauses == null || (isClauses is bool) && !(bool)isClauses ? __interop_ctor_19654(typeof(And), clauses, __meta, ((IFn)const__11.getRawRoot()).invoke(__extmap, key, val)) : __interop_ctor_19653(typeof(And), val, __meta, __extmap));
		}

		public static DeftypeBase.datascript.parser.And19636 __interop_ctor_19653(System.Type type, object clausesValue, object metaValue, object extmapValue)
		{
			CallSite<Func<CallSite, System.Type, object, object, object, object>> site = __InternalDynamicExpressionInits_19650.sf2;
			return (DeftypeBase.datascript.parser.And19636)site.Target.Invoke(site, type, clausesValue, metaValue, extmapValue);
		}

		public static DeftypeBase.datascript.parser.And19636 __interop_ctor_19654(System.Type type, object clausesValue, object metaValue, object extmapValue)
		{
			CallSite<Func<CallSite, System.Type, object, object, object, object>> site = __InternalDynamicExpressionInits_19650.sf3;
			return (DeftypeBase.datascript.parser.And19636)site.Target.Invoke(site, type, clausesValue, metaValue, extmapValue);
		}

		/// <summary>
		/// Throws when containsKey reports the key; otherwise it behaves exactly like assoc.
		/// </summary>
		public override IPersistentMap assocEx(object key, object val)
		{
			if (this.containsKey(key))
			{
				throw new Exception("Key already present");
			}
			return this.assoc(key, val);
		}

		/// <summary>
		/// Removing the field key turns the result into a plain map: the record is poured into an
		/// empty array map, given this metadata, and then has :clauses dissoc'ed. For any other
		/// key, the key is dissoc'ed from the extension map, and not-empty turns a map left empty
		/// into null.
		/// </summary>
		public override IPersistentMap without(object key)
		{
			object isField = ((IFn)const__12.getRawRoot()).invoke(const__13, key);
			return (IPersistentMap)(isField == null || (isField is bool) && !(bool)isField ? __interop_ctor_19655(typeof(And), clauses, __meta, ((IFn)const__17.getRawRoot()).invoke(((IFn)const__14.getRawRoot()).invoke(__extmap, key))) : (object)((IFn)const__14.getRawRoot()).invoke(((IFn)const__15.getRawRoot()).invoke(((IFn)const__16.getRawRoot()).invoke(PersistentArrayMap.EMPTY, this), __meta), key));
		}

		public static DeftypeBase.datascript.parser.And19636 __interop_ctor_19655(System.Type type, object clausesValue, object metaValue, object extmapValue)
		{
			CallSite<Func<CallSite, System.Type, object, object, object, object>> site = __InternalDynamicExpressionInits_19650.sf4;
			return (DeftypeBase.datascript.parser.And19636)site.Target.Invoke(site, type, clausesValue, metaValue, extmapValue);
		}

		/// <summary>
		/// Follows the same branching as assoc, returned as Associative.
		/// </summary>
		public override Associative __n91bdb72e71ba818ea9b6e136(object key, object val)
		{
			object isClauses = ((IFn)const__10.getRawRoot()).invoke(const__0, key);
			return (Associative)(isClauses == null || (isClauses is bool) && !(bool)isClauses ? __interop_ctor_19657(typeof(And), clauses, __meta, ((IFn)const__11.getRawRoot()).invoke(__extmap, key, val)) : __interop_ctor_19656(typeof(And), val, __meta, __extmap));
		}

		public static DeftypeBase.datascript.parser.And19636 __interop_ctor_19656(System.Type type, object clausesValue, object metaValue, object extmapValue)
		{
			CallSite<Func<CallSite, System.Type, object, object, object, object>> site = __InternalDynamicExpressionInits_19650.sf5;
			return (DeftypeBase.datascript.parser.And19636)site.Target.Invoke(site, type, clausesValue, metaValue, extmapValue);
		}

		public static DeftypeBase.datascript.parser.And19636 __interop_ctor_19657(System.Type type, object clausesValue, object metaValue, object extmapValue)
		{
			CallSite<Func<CallSite, System.Type, object, object, object, object>> site = __InternalDynamicExpressionInits_19650.sf6;
			return (DeftypeBase.datascript.parser.And19636)site.Target.Invoke(site, type, clausesValue, metaValue, extmapValue);
		}

		/// <summary>
		/// Repeats the one-plus-extension-map count used by count().
		/// </summary>
		public override int __n143e375b54a12c364671503c()
		{
			return clojure.lang.RT.intCast(clojure.lang.Numbers.add(1L, (long)clojure.lang.RT.count(__extmap)));
		}

		public override IPersistentCollection __n63652787d44f2f4dfe36c090(object entry)
		{
			return (IPersistentCollection)((IFn)const__8).invoke(this, entry);
		}

		/// <summary>
		/// Uses the same count rule again.
		/// </summary>
		public override int __n95c1fc031f3a645cd146716e()
		{
			return clojure.lang.RT.intCast(clojure.lang.Numbers.add(1L, (long)clojure.lang.RT.count(__extmap)));
		}

		public override int get_Count()
		{
			return this.count();
		}

		/// <summary>
		/// IsFixedSize, IsReadOnly and IsSynchronized all report true, and SyncRoot returns this
		/// instance.
		/// </summary>
		public override bool get_IsFixedSize()
		{
			return clojure.lang.RT.booleanCast(true);
		}

		public override bool get_IsReadOnly()
		{
			return clojure.lang.RT.booleanCast(true);
		}

		public override bool get_IsSynchronized()
		{
			return clojure.lang.RT.booleanCast(true);
		}

		public override object get_Item(object key)
		{
			return this.valAt(key);
		}

		/// <summary>
		/// Every mutating IDictionary member throws; assoc and without return changed copies
		/// instead.
		/// </summary>
		public override void set_Item(object key, object value)
		{
			throw new NotSupportedException();
		}

		public override void Remove(object key)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Keys and Values are built as sets from keys and vals, so order is lost and duplicates
		/// collapse. Example: with clauses c and extmap {:x c}, Values holds a single element.
		/// </summary>
		public override ICollection get_Keys()
		{
			return (ICollection)((IFn)const__2.getRawRoot()).invoke(((IFn)const__4.getRawRoot()).invoke(this));
		}

		public override object get_SyncRoot()
		{
			return this;
		}

		public override ICollection get_Values()
		{
			return (ICollection)((IFn)const__2.getRawRoot()).invoke(((IFn)const__3.getRawRoot()).invoke(this));
		}

		public override void Add(object key, object value)
		{
			throw new NotSupportedException();
		}

		public override void Clear()
		{
			throw new NotSupportedException();
		}

		public override bool Contains(object key)
		{
			return this.containsKey(key);
		}

		/// <summary>
		/// Copying into an array is not supported and always throws.
		/// </summary>
		public override void CopyTo(System.Array array, int index)
		{
			throw new InvalidOperationException();
		}

		public override IDictionaryEnumerator __n963379ade8952e488784a616()
		{
			// Wraps this instance in the runtime's immutable dictionary enumerator.
			return new clojure.lang.Runtime.ImmutableDictionaryEnumerator(this);
		}

		public override IEnumerator __n6444e0aa272a36d38da71428()
		{
			// Enumerates the field keys in const__1 before iterating the extension map.
			return (IEnumerator)new RecordEnumerable(this, (IPersistentVector)const__1, (IEnumerator)clojure.lang.RT.iter(__extmap)).GetEnumerator();
		}

		/// <summary>
		/// Reports false for every arity.
		/// </summary>
		public override bool HasArity(int arity)
		{
			return false;
		}
	}
}
