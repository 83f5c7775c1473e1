/*
 * Pattern is an immutable record-style map with two fixed fields, source and pattern. Any other
 * keys live in an extension map, and the type exposes both the Clojure persistent-map interfaces
 * and IDictionary. Lookups first test the two field keywords by reference and then fall back to
 * the extension map. assoc, without and withMeta return new instances through the __interop_ctor_*
 * call sites and leave the receiver unchanged. The traversal methods hand source and then pattern
 * to datascript.parser functions. Each method reads a var's root through getRawRoot at call time,
 * so a redefined var takes effect on the next call.
 */
using DeftypeBase.datascript.parser;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using clojure.lang;
using Tuple = clojure.lang.Tuple;

namespace datascript.parser
{
	[Serializable]
	public partial class Pattern : DeftypeBase.datascript.parser.Pattern19232, IObj, IPersistentMap, Associative, ITraversable, ILookup, IPersistentCollection, IRecord, IHashEq, IKeywordLookup, Counted
	{
		/// <summary>
		/// Keywords and vars are resolved once here. const__0 and const__1 are the field keywords
		/// that valAt, getLookupThunk and assoc compare by reference, which works because
		/// RT.keyword returns interned keywords.
		/// </summary>
		static Pattern()
		{
			Pattern.const__0 = RT.keyword(null, "source");
			Pattern.const__1 = RT.keyword(null, "pattern");
			Pattern.const__2 = Tuple.create(RT.keyword(null, "source"), RT.keyword(null, "pattern"));
			Pattern.const__3 = RT.var("clojure.core", "set");
			Pattern.const__4 = RT.var("clojure.core", "vals");
			Pattern.const__5 = RT.var("clojure.core", "keys");
			Pattern.const__6 = RT.var("clojure.core", "+");
			Pattern.const__7 = 2;
			Pattern.const__8 = RT.var("clojure.core", "count");
			Pattern.const__9 = RT.var("clojure.core", "imap-cons");
			Pattern.const__10 = 2;
			Pattern.const__11 = RT.var("clojure.core", "identical?");
			Pattern.const__12 = RT.var("clojure.core", "assoc");
			Pattern.const__13 = RT.var("clojure.core", "contains?");
			// const__14 is the set of the two field keys that without checks to decide whether a
			// removal drops a fixed field.
			Pattern.const__14 = PersistentHashSet.create(new object[]
			{
				RT.keyword(null, "source"),
				RT.keyword(null, "pattern")
			});
			Pattern.const__15 = RT.var("clojure.core", "dissoc");
			Pattern.const__16 = RT.var("clojure.core", "with-meta");
			Pattern.const__17 = RT.var("clojure.core", "into");
			Pattern.const__18 = RT.var("clojure.core", "not-empty");
			Pattern.const__19 = Tuple.create(RT.keyword(null, "source"), RT.keyword(null, "pattern"));
			Pattern.const__20 = RT.var("clojure.core", "seq");
			Pattern.const__21 = RT.var("clojure.core", "concat");
			Pattern.const__22 = RT.var("clojure.core", "not");
			Pattern.const__23 = RT.var("clojure.core", "boolean");
			Pattern.const__24 = RT.var("clojure.core", "class");
			Pattern.const__25 = RT.var("clojure.core", "=");
			Pattern.const__26 = RT.var("clojure.core", "str");
			Pattern.const__27 = 2;
			Pattern.const__28 = RT.var("clojure.core", "get");
			Pattern.const__29 = RT.var("clojure.core", "zero?");
			Pattern.const__30 = RT.var("clojure.core", "int");
			Pattern.const__31 = RT.var("clojure.core", "bit-xor");
			Pattern.const__32 = -1679219474;
			Pattern.const__33 = RT.var("datascript.parser", "postwalk");
			Pattern.const__34 = RT.var("clojure.core", "meta");
			Pattern.const__35 = RT.var("datascript.parser", "collect");
			Pattern.const__36 = RT.var("datascript.parser", "collect-vars-acc");
		}

		public Pattern(object source, object pattern, object meta, object extmap, int hash, int hasheq) : base(source, pattern, meta, extmap, hash, hasheq)
		{
		}

		public Pattern(object source, object pattern) : this(source, pattern, null, null, 0, 0)
		{
		}

		public Pattern(object source, object pattern, object meta, object extmap) : this(source, pattern, meta, extmap, 0, 0)
		{
		}

		/// <summary>
		/// Returns the field names as symbols, in the same source-then-pattern order that seq and
		/// the enumerators use.
		/// </summary>
		public static IPersistentVector getBasis()
		{
			return Tuple.create(Symbol.intern(null, "source"), Symbol.intern(null, "pattern"));
		}

		/// <summary>
		/// Missing field keys give null. The remaining entries become the extension map, and
		/// RT.seqOrElse turns an empty remainder into null. For example, {:source s :pattern p :x
		/// 1} gives fields s and p with extension map {:x 1}, no metadata and both hashes zero.
		/// </summary>
		public static Pattern create(IPersistentMap map)
		{
			Keyword key;
			object source = map.valAt(key = Keyword.intern("source"), null);
			map = map.without(key);
			object pattern = map.valAt(key = Keyword.intern("pattern"), null);
			map = map.without(key);
			return new Pattern(source, pattern, null, RT.seqOrElse(map), 0, 0);
		}

		/// <summary>
		/// Threads acc through collect-vars-acc on source first, then passes that result with
		/// pattern, so the variables from source are added before those from pattern.
		/// </summary>
		public override object _collect_vars(object acc)
		{
			return ((IFn)datascript.parser.Pattern.const__36.getRawRoot()).invoke(((IFn)datascript.parser.Pattern.const__36.getRawRoot()).invoke(acc, this.source), this.pattern);
		}

		/// <summary>
		/// The inner call collects from source into acc, and its result becomes the accumulator for
		/// the pattern call. Order matters if pred or the accumulator depend on sequence.
		/// </summary>
		public override object _collect(object pred, object acc)
		{
			return ((IFn)datascript.parser.Pattern.const__35.getRawRoot()).invoke(pred, this.pattern, ((IFn)datascript.parser.Pattern.const__35.getRawRoot()).invoke(pred, this.source, acc));
		}

		/// <summary>
		/// Walks both fields with postwalk and builds a new instance from just the walked source
		/// and pattern. Metadata is then re-attached only when meta returns a value other than null
		/// or false, which are Clojure's falsey values.
		/// </summary>
		public override object _postwalk(object f)
		{
			object walked = Pattern.__interop_ctor_19253(typeof(Pattern), ((IFn)datascript.parser.Pattern.const__33.getRawRoot()).invoke(this.source, f), ((IFn)datascript.parser.Pattern.const__33.getRawRoot()).invoke(this.pattern, f));
			object metadata = ((IFn)datascript.parser.Pattern.const__34.getRawRoot()).invoke(this);
			object test;
			if ((test = metadata) != null && (!(test is bool) || (bool)test))
			{
				object fn = metadata;
				return ((IFn)datascript.parser.Pattern.const__16.getRawRoot()).invoke(walked, fn);
			}
			return walked;
		}

		/// <summary>
		/// Constructs through the cached dynamic call site sf0 and casts the result to
		/// Pattern19232. A constructor whose arguments don't match fails at the call site at run
		/// time.
		/// </summary>
		public static Pattern19232 __interop_ctor_19253(Type type, object __temp_1, object __temp_2)
		{
			CallSite<Func<CallSite, Type, object, object, object>> site = __InternalDynamicExpressionInits_19252.sf0;
			return (Pattern19232)site.Target(site, type, __temp_1, __temp_2);
		}

		/// <summary>
		/// Compares by map entries through APersistentMap.mapEquals, not by reference.
		/// </summary>
		public override bool Equals(object obj)
		{
			return APersistentMap.mapEquals((datascript.parser.Pattern)this, obj);
		}

		public override IPersistentMap meta()
		{
			return (IPersistentMap)base.__meta;
		}

		/// <summary>
		/// Keeps both fields, the extension map and the cached hashes, and swaps only the metadata.
		/// </summary>
		public override IObj withMeta(IPersistentMap meta)
		{
			return (IObj)Pattern.__interop_ctor_19254(typeof(Pattern), this.source, this.pattern, meta, base.__extmap, base.__hash, base.__hasheq);
		}

		public static Pattern19232 __interop_ctor_19254(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4, int __temp_5, int __temp_6)
		{
			CallSite<Func<CallSite, Type, object, object, object, object, int, int, object>> site = __InternalDynamicExpressionInits_19252.sf1;
			return (Pattern19232)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4, __temp_5, __temp_6);
		}

		public override object valAt(object key)
		{
			return ((datascript.parser.Pattern)this).valAt(key, null);
		}

		/// <summary>
		/// Buckets the key by bit 1 of its hash, and each field keyword is tested by reference only
		/// in the case its bit selects. Every other key, including non-keywords, goes to RT.get on
		/// the extension map, which returns notFound when that map is null.
		/// </summary>
		public override object valAt(object key, object notFound)
		{
			object candidate;
			switch (Util.hash(candidate = key) >> 1 & 1)
			{
			case 0:
				if (candidate == Pattern.const__0)
				{
					return this.source;
				}
				break;
			case 1:
				if (candidate == Pattern.const__1)
				{
					return this.pattern;
				}
				break;
			}
			return RT.get(base.__extmap, key, notFound);
		}

		/// <summary>
		/// Returns a thunk bound to this object's class for each field keyword. It returns null for
		/// any other keyword, extension keys included, so the caller has to use its ordinary
		/// lookup.
		/// </summary>
		public override ILookupThunk getLookupThunk(Keyword key)
		{
			object type = ((IFn)datascript.parser.Pattern.const__24.getRawRoot()).invoke(this);
			object candidate;
			switch (Util.hash(candidate = key) >> 1 & 1)
			{
			case 0:
				if (candidate == Pattern.const__0)
				{
					return (ILookupThunk)new SourceLookupThunk((IPersistentMap)null, type);
				}
				break;
			case 1:
				if (candidate == Pattern.const__1)
				{
					return (ILookupThunk)new PatternLookupThunk((IPersistentMap)null, type);
				}
				break;
			}
			return null;
		}

		/// <summary>
		/// Always counts both fixed fields, even when they are null, plus the extension entries.
		/// For example, one extra key gives 2 + 1 = 3, and a null extension map counts as 0.
		/// </summary>
		public override int count()
		{
			return RT.intCast(Numbers.add(2L, (long)RT.count(base.__extmap)));
		}

		/// <summary>
		/// Always throws InvalidOperationException, so generic code that calls empty on this map
		/// cannot get an empty Pattern.
		/// </summary>
		public override IPersistentCollection empty()
		{
			throw new InvalidOperationException((string)((IFn)datascript.parser.Pattern.const__26.getRawRoot()).invoke("Can't create empty: ", "datascript.parser.Pattern"));
		}

		/// <summary>
		/// Invokes the imap-cons var itself rather than its raw root. The entry is added through
		/// assoc, so a field key replaces that field.
		/// </summary>
		public override IPersistentMap cons(object entry)
		{
			return (IPersistentMap)((IFn)Pattern.const__9).invoke(this, entry);
		}

		/// <summary>
		/// Passes this as the not-found sentinel, so a key that maps to null still yields an entry,
		/// while an absent key returns null.
		/// </summary>
		public override IMapEntry entryAt(object key)
		{
			object value = ((Pattern19232)this).valAt(key, this);
			if (!Util.identical(this, value))
			{
				return MapEntry.create(key, value);
			}
			return null;
		}

		/// <summary>
		/// Yields the source and pattern entries first, even when null, followed by the extension
		/// entries. The order matches getBasis.
		/// </summary>
		public override ISeq seq()
		{
			return (ISeq)((IFn)datascript.parser.Pattern.const__20.getRawRoot()).invoke(((IFn)datascript.parser.Pattern.const__21.getRawRoot()).invoke(Tuple.create(MapEntry.create(datascript.parser.Pattern.const__0, this.source), MapEntry.create(datascript.parser.Pattern.const__1, this.pattern)), base.__extmap));
		}

		/// <summary>
		/// Generic enumerator over the same order, built from the const__19 key tuple and the
		/// extension map's iterator.
		/// </summary>
		public override IEnumerator<IMapEntry> __n340d4d2c9f7d68221693fc07()
		{
			return (IEnumerator<IMapEntry>)new RecordEnumerable(this, (IPersistentVector)datascript.parser.Pattern.const__19, (System.Collections.IEnumerator)RT.iter(base.__extmap)).GetEnumerator();
		}

		/// <summary>
		/// identical? compares the key by reference. :source replaces source, :pattern replaces
		/// pattern, and any other key is added to the extension map through assoc, which creates a
		/// map when the extension map is null. Metadata is carried over in every branch.
		/// </summary>
		public override IPersistentMap assoc(object key, object value)
		{
			object identical = datascript.parser.Pattern.const__11.getRawRoot();
			object k = key;
			object isSource;
			Pattern19232 result;
			if ((isSource = ((IFn)identical).invoke(Pattern.const__0, k)) == null || (isSource is bool && !(bool)isSource))
			{
				object isPattern = ((IFn)identical).invoke(Pattern.const__1, k);
				if (isPattern == null || (isPattern is bool && !(bool)isPattern))
				{
					result = Pattern.__interop_ctor_19257(typeof(Pattern), this.source, this.pattern, base.__meta, ((IFn)datascript.parser.Pattern.const__12.getRawRoot()).invoke(base.__extmap, key, value));
				}
				else
				{
					result = Pattern.__interop_ctor_19256(typeof(Pattern), this.source, value, base.__meta, base.__extmap);
				}
			}
			else
			{
				result = Pattern.__interop_ctor_19255(typeof(Pattern), value, this.pattern, base.__meta, base.__extmap);
			}
			return (IPersistentMap)result;
		}

		public static Pattern19232 __interop_ctor_19255(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4)
		{
			CallSite<Func<CallSite, Type, object, object, object, object, object>> site = __InternalDynamicExpressionInits_19252.sf2;
			return (Pattern19232)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4);
		}

		public static Pattern19232 __interop_ctor_19256(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4)
		{
			CallSite<Func<CallSite, Type, object, object, object, object, object>> site = __InternalDynamicExpressionInits_19252.sf3;
			return (Pattern19232)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4);
		}

		public static Pattern19232 __interop_ctor_19257(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4)
		{
			CallSite<Func<CallSite, Type, object, object, object, object, object>> site = __InternalDynamicExpressionInits_19252.sf4;
			return (Pattern19232)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4);
		}

		/// <summary>
		/// Throws a plain Exception when containsKey reports the key, including either fixed field.
		/// Otherwise it behaves like assoc.
		/// </summary>
		public override IPersistentMap assocEx(object key, object value)
		{
			IPersistentMap result;
			if (((datascript.parser.Pattern)this).containsKey(key))
			{
				throw new Exception("Key already present");
			}
			result = (IPersistentMap)((Pattern19232)this).assoc(key, value);
			return result;
		}

		/// <summary>
		/// Removing an extension key dissocs it, and not-empty turns an emptied extension map into
		/// null. Removing a field key copies every entry into a plain array map, re-applies the
		/// metadata and then dissocs the key. For example, without(:source) returns an ordinary map
		/// holding :pattern and the extras, no longer a Pattern.
		/// </summary>
		public override IPersistentMap without(object key)
		{
			object isField = ((IFn)datascript.parser.Pattern.const__13.getRawRoot()).invoke(datascript.parser.Pattern.const__14, key);
			object result;
			if (isField == null || (isField is bool && !(bool)isField))
			{
				result = Pattern.__interop_ctor_19258(typeof(Pattern), this.source, this.pattern, base.__meta, ((IFn)datascript.parser.Pattern.const__18.getRawRoot()).invoke(((IFn)datascript.parser.Pattern.const__15.getRawRoot()).invoke(base.__extmap, key)));
			}
			else
			{
				result = ((IFn)datascript.parser.Pattern.const__15.getRawRoot()).invoke(((IFn)datascript.parser.Pattern.const__16.getRawRoot()).invoke(((IFn)datascript.parser.Pattern.const__17.getRawRoot()).invoke(PersistentArrayMap.EMPTY, this), base.__meta), key);
			}
			return (IPersistentMap)result;
		}

		public static Pattern19232 __interop_ctor_19258(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4)
		{
			CallSite<Func<CallSite, Type, object, object, object, object, object>> site = __InternalDynamicExpressionInits_19252.sf5;
			return (Pattern19232)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4);
		}

		/// <summary>
		/// Associative form of assoc with the same branch logic but its own call sites, sf6 to sf8.
		/// Keep both methods in step when changing field handling.
		/// </summary>
		public override Associative __n91bdb72e71ba818ea9b6e136(object key, object value)
		{
			object identical = datascript.parser.Pattern.const__11.getRawRoot();
			object k = key;
			object isSource;
			Pattern19232 result;
			if ((isSource = ((IFn)identical).invoke(Pattern.const__0, k)) == null || (isSource is bool && !(bool)isSource))
			{
				object isPattern = ((IFn)identical).invoke(Pattern.const__1, k);
				if (isPattern == null || (isPattern is bool && !(bool)isPattern))
				{
					result = Pattern.__interop_ctor_19261(typeof(Pattern), this.source, this.pattern, base.__meta, ((IFn)datascript.parser.Pattern.const__12.getRawRoot()).invoke(base.__extmap, key, value));
				}
				else
				{
					result = Pattern.__interop_ctor_19260(typeof(Pattern), this.source, value, base.__meta, base.__extmap);
				}
			}
			else
			{
				result = Pattern.__interop_ctor_19259(typeof(Pattern), value, this.pattern, base.__meta, base.__extmap);
			}
			return (Associative)result;
		}

		public static Pattern19232 __interop_ctor_19259(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4)
		{
			CallSite<Func<CallSite, Type, object, object, object, object, object>> site = __InternalDynamicExpressionInits_19252.sf6;
			return (Pattern19232)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4);
		}

		public static Pattern19232 __interop_ctor_19260(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4)
		{
			CallSite<Func<CallSite, Type, object, object, object, object, object>> site = __InternalDynamicExpressionInits_19252.sf7;
			return (Pattern19232)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4);
		}

		public static Pattern19232 __interop_ctor_19261(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4)
		{
			CallSite<Func<CallSite, Type, object, object, object, object, object>> site = __InternalDynamicExpressionInits_19252.sf8;
			return (Pattern19232)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4);
		}

		/// <summary>
		/// Uses the same count formula as count; keep the copies consistent.
		/// </summary>
		public override int __n143e375b54a12c364671503c()
		{
			return RT.intCast(Numbers.add(2L, (long)RT.count(base.__extmap)));
		}

		/// <summary>
		/// Collection-level cons, routed through imap-cons like the map-level cons.
		/// </summary>
		public override IPersistentCollection __n63652787d44f2f4dfe36c090(object entry)
		{
			return (IPersistentCollection)((IFn)Pattern.const__9).invoke(this, entry);
		}

		public override int __n95c1fc031f3a645cd146716e()
		{
			return RT.intCast(Numbers.add(2L, (long)RT.count(base.__extmap)));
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
			return RT.booleanCast((object)true);
		}

		public override bool get_IsReadOnly()
		{
			return RT.booleanCast((object)true);
		}

		public override bool get_IsSynchronized()
		{
			return RT.booleanCast((object)true);
		}

		public override object get_Item(object key)
		{
			return this.valAt(key);
		}

		/// <summary>
		/// Every IDictionary mutator throws NotSupportedException. Changes have to go through assoc
		/// or without, which return new instances.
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
		/// Keys are built as a Clojure set from keys, so the collection is unordered.
		/// </summary>
		public override System.Collections.ICollection get_Keys()
		{
			return (System.Collections.ICollection)((IFn)datascript.parser.Pattern.const__3.getRawRoot()).invoke(((IFn)datascript.parser.Pattern.const__5.getRawRoot()).invoke(this));
		}

		public override object get_SyncRoot()
		{
			return this;
		}

		public override System.Collections.ICollection get_Values()
		{
			// Values also go through set, so equal values collapse. For example, source and
			// pattern both null gives one value while Count is 2.
			return (System.Collections.ICollection)((IFn)datascript.parser.Pattern.const__3.getRawRoot()).invoke(((IFn)datascript.parser.Pattern.const__4.getRawRoot()).invoke(this));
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
		/// CopyTo always throws InvalidOperationException, so callers cannot copy entries into an
		/// array.
		/// </summary>
		public override void CopyTo(Array arr, int i)
		{
			throw new InvalidOperationException();
		}

		public override System.Collections.IDictionaryEnumerator __n963379ade8952e488784a616()
		{
			return (System.Collections.IDictionaryEnumerator)new clojure.lang.Runtime.ImmutableDictionaryEnumerator(this);
		}

		/// <summary>
		/// Non-generic enumerator built from const__2, which holds the same two keys as const__19.
		/// </summary>
		public override System.Collections.IEnumerator __n6444e0aa272a36d38da71428()
		{
			return (System.Collections.IEnumerator)new RecordEnumerable(this, (IPersistentVector)datascript.parser.Pattern.const__2, (System.Collections.IEnumerator)RT.iter(base.__extmap)).GetEnumerator();
		}

		/// <summary>
		/// Reports no arity for any n.
		/// </summary>
		public override bool HasArity(int n)
		{
			return false;
		}
	}
}
