/*
 * Acts as a persistent, read-only map whose one fixed key is :attr and whose other keys live in an
 * extension map. Lookups test :attr first and then fall back to the extension map. Updates never
 * mutate; they build new instances through cached dynamic call sites. The size is 1 plus the
 * number of extension entries. Every .NET dictionary mutator throws, so the IDictionary view stays
 * read-only.
 */
using clojure.lang;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DeftypeBase.datascript.pull_parser;
using Tuple = clojure.lang.Tuple;

namespace datascript.pull_parser
{
	[Serializable]
	public partial class PullAttrName : PullAttrName16428, IObj, IPersistentMap, Associative, ILookup, IPullSpecComponent, IPersistentCollection, IRecord, IHashEq, IKeywordLookup, Counted
	{
		/// <summary>
		/// Caches the :attr keyword, one-key vectors and a set naming the fixed field, plus Var
		/// handles to clojure.core functions. Most calls read a Var's root through getRawRoot each
		/// time they run.
		/// </summary>
		static PullAttrName()
		{
			const__0 = RT.keyword(null, "attr");
            const__1 = (AFn)Tuple.create(RT.keyword(null,"attr"));
            const__2 = RT.var("clojure.core", "set");
            const__3 = RT.var("clojure.core", "vals");
            const__4 = RT.var("clojure.core", "keys");
            const__5 = RT.var("clojure.core", "+");
            const__6 = (object)1;
            const__7 = RT.var("clojure.core", "count");
            const__8 = RT.var("clojure.core", "imap-cons");
            const__9 = (object)1;
            const__10 = RT.var("clojure.core", "identical?");
            const__11 = RT.var("clojure.core", "assoc");
            const__12 = RT.var("clojure.core", "contains?");
            const__13 = PersistentHashSet.create(new object[]{RT.keyword(null,"attr")});
            const__14 = RT.var("clojure.core", "dissoc");
            const__15 = RT.var("clojure.core", "with-meta");
            const__16 = RT.var("clojure.core", "into");
            const__17 = RT.var("clojure.core", "not-empty");
            const__18 = (AFn)Tuple.create(RT.keyword(null,"attr"));
            const__19 = RT.var("clojure.core", "seq");
            const__20 = RT.var("clojure.core", "concat");
            const__21 = RT.var("clojure.core", "not");
            const__22 = RT.var("clojure.core", "boolean");
            const__23 = RT.var("clojure.core", "class");
            const__24 = RT.var("clojure.core", "=");
            const__25 = RT.var("clojure.core", "str");
            const__26 = (object)1;
            const__27 = RT.var("clojure.core", "get");
            const__28 = RT.var("clojure.core", "zero?");
            const__29 = RT.var("clojure.core", "int");
            const__30 = RT.var("clojure.core", "bit-xor");
            const__31 = (object)1864843084;
		}

		public PullAttrName(object attrValue, object meta, object extmap, int hash, int hasheq)
			: base(attrValue, meta, extmap, hash, hasheq)
		{
		}

		/// <summary>
		/// Starts with null metadata, a null extension map and 0 in both hash slots.
		/// </summary>
		public PullAttrName(object attrValue)
			: this(attrValue, null, null, 0, 0)
		{
		}

		public PullAttrName(object attrValue, object meta, object extmap)
			: this(attrValue, meta, extmap, 0, 0)
		{
		}

		/// <summary>
		/// Reports the one declared field as the symbol attr, not as a keyword.
		/// </summary>
		public static IPersistentVector getBasis()
		{
			return Tuple.create(Symbol.intern(null, "attr"));
		}

		/// <summary>
		/// Splits a field map: the value under :attr (null if absent) becomes the field, and any
		/// other keys go to the extension map. RT.seqOrElse turns an empty remainder into null, so
		/// {:attr :a} gives a null extension map while {:attr :a :x 1} keeps {:x 1}.
		/// </summary>
		public static PullAttrName create(IPersistentMap fields)
		{
			Keyword attrKey;
			object attrValue = ((ILookup)fields).valAt(attrKey = Keyword.intern("attr"), null);
			fields = fields.without(attrKey);
			return new PullAttrName(attrValue, (object)null, (object)RT.seqOrElse(fields), 0, 0);
		}

		/// <summary>
		/// Pairs the attr value with a one-entry map, e.g. attr :name gives [:name {:attr :name}].
		/// </summary>
		public override object _as_spec()
		{
			return Tuple.create(attr, RT.mapUniqueKeys(new object[2]
				{
					const__0,
					attr
				}));
		}

		/// <summary>
		/// Compares by map entries through APersistentMap.mapEquals, with this record viewed as a
		/// map.
		/// </summary>
		public override bool Equals(object other)
		{
			return APersistentMap.mapEquals((IPersistentMap)this, other);
		}

		public override IPersistentMap meta()
		{
			return (IPersistentMap)__meta;
		}

		/// <summary>
		/// Copies attr, the extension map and both cached hashes, and replaces only the metadata.
		/// </summary>
		public override IObj withMeta(IPersistentMap meta)
		{
			return (IObj)__interop_ctor_16443(typeof(PullAttrName), attr, meta, __extmap, __hash, __hasheq);
		}

		/// <summary>
		/// Resolves the six-argument constructor for the given type at run time through the cached
		/// site sf0, then casts the result to the base type.
		/// </summary>
		public static PullAttrName16428 __interop_ctor_16443(Type type, object __temp_1, object __temp_2, object __temp_3, int __temp_4, int __temp_5)
		{
			CallSite<Func<CallSite, Type, object, object, object, int, int, object>> site = __InternalDynamicExpressionInits_16442.sf0;
			return (PullAttrName16428)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4, __temp_5);
		}

		public override object valAt(object key)
		{
			return this.valAt(key, null);
		}

		/// <summary>
		/// Picks a case by the key's hash, then confirms the key by reference to the interned :attr
		/// keyword. Every other key goes to RT.get on the extension map, which yields notFound when
		/// the key is absent or the map is null.
		/// </summary>
		public override object valAt(object key, object notFound)
		{
			object k = key;
            switch (Util.hash(k))
			{
				case 1792381672:
					if (k == (object)const__0)
					{
						return attr;
					}
					break;
			}
			return RT.get(__extmap, key, notFound);
		}

		/// <summary>
		/// Builds a thunk bound to this record's class only for :attr. It returns null for any
		/// other keyword.
		/// </summary>
		public override ILookupThunk getLookupThunk(Keyword keyword)
		{
			object recordClass = ((IFn)const__23.getRawRoot()).invoke(this);
            object k = keyword;
			PullAttrNameAttrThunk thunk = null;
			switch (Util.hash(k))
			{
				case 1792381672:
					if (k == (object)const__0)
					{
						thunk = new PullAttrNameAttrThunk((IPersistentMap)null, recordClass);
					}
					break;
			}
			return (ILookupThunk)thunk;
		}

		/// <summary>
		/// Counts 1 for the attr field plus the extension entries, e.g. extension {:x 1 :y 2} gives
		/// 3. A null extension map counts as 0.
		/// </summary>
		public override int count()
		{
			return RT.intCast(Numbers.add(1L, (long)RT.count(__extmap)));
		}

		/// <summary>
		/// Throws because an instance always carries its attr field.
		/// </summary>
		public override IPersistentCollection empty()
		{
			throw new InvalidOperationException((string)((IFn)const__25.getRawRoot()).invoke("Can't create empty: ", "datascript.pull_parser.PullAttrName"));
		}

		/// <summary>
		/// Calls the imap-cons Var object itself, not its raw root, with this record and the entry.
		/// </summary>
		public override IPersistentMap cons(object entry)
		{
			return (IPersistentMap)((IFn)const__8).invoke(this, entry);
		}

		/// <summary>
		/// Passes this record as the notFound sentinel, so a key mapped to null still yields an
		/// entry. Null comes back only when valAt returns the sentinel.
		/// </summary>
		public override IMapEntry entryAt(object key)
		{
			object value = this.valAt(key, this);
			return (IMapEntry)(!Util.identical(this, value) ? (object)MapEntry.create(key, value) : (object)null);
		}

		/// <summary>
		/// Puts the :attr entry first, then concatenates the extension entries in their own order.
		/// </summary>
		public override ISeq seq()
		{
			return (ISeq)((IFn)const__19.getRawRoot()).invoke(((IFn)const__20.getRawRoot()).invoke(Tuple.create(MapEntry.create(const__0, attr)), __extmap));
		}

		public override IEnumerator<IMapEntry> GetMapEntryEnumerator()
		{
			// Walks the fixed keys in const__18 through this record's lookup, then iterates the
			// extension map.
			return (IEnumerator<IMapEntry>)(object)(IEnumerator<object>)new RecordEnumerable((ILookup)this, (IPersistentVector)const__18, (IEnumerator)RT.iter(__extmap)).GetEnumerator();
		}

		/// <summary>
		/// Tests with identical?, so only the interned :attr keyword replaces the field and keeps
		/// the extension map. Any other key is assoc'd into the extension map. Metadata carries
		/// over, but the three-argument constructor resets both hash slots to 0.
		/// </summary>
		public override IPersistentMap assoc(object key, object value)
		{
			object identicalFn = const__10.getRawRoot();
			object k = key;
			object isAttr = ((IFn)identicalFn).invoke(const__0, k);
			return (IPersistentMap)(isAttr == null || isAttr is bool && !(bool)isAttr ? __interop_ctor_16445(typeof(PullAttrName), attr, __meta, ((IFn)const__11.getRawRoot()).invoke(__extmap, key, value)) : __interop_ctor_16444(typeof(PullAttrName), value, __meta, __extmap));
		}

		public static PullAttrName16428 __interop_ctor_16444(Type type, object __temp_1, object __temp_2, object __temp_3)
		{
			CallSite<Func<CallSite, Type, object, object, object, object>> site = __InternalDynamicExpressionInits_16442.sf1;
            return (PullAttrName16428)site.Target(site, type, __temp_1, __temp_2, __temp_3);
		}

		public static PullAttrName16428 __interop_ctor_16445(Type type, object __temp_1, object __temp_2, object __temp_3)
		{
			CallSite<Func<CallSite, Type, object, object, object, object>> site = __InternalDynamicExpressionInits_16442.sf2;
            return (PullAttrName16428)site.Target(site, type, __temp_1, __temp_2, __temp_3);
		}

		/// <summary>
		/// Throws for any key that containsKey reports as present. Otherwise it defers to assoc.
		/// </summary>
		public override IPersistentMap assocEx(object key, object value)
		{
			if (this.containsKey(key))
				throw new Exception("Key already present");
			return this.assoc(key, value);
		}

		/// <summary>
		/// For a non-field key, dissocs it from the extension map, and not-empty turns an emptied
		/// map into null. Removing :attr instead pours all entries into a plain array map,
		/// reapplies the metadata and dissocs :attr. So removing :attr from {:attr :a :x 1} yields
		/// the plain map {:x 1}, not a record.
		/// </summary>
		public override IPersistentMap without(object key)
		{
			object isField = ((IFn)const__12.getRawRoot()).invoke(const__13, key);
			return (IPersistentMap)(isField == null || isField is bool && !(bool)isField ? __interop_ctor_16446(typeof(PullAttrName), attr, __meta, ((IFn)const__17.getRawRoot()).invoke(((IFn)const__14.getRawRoot()).invoke(__extmap, key))) : ((IFn)const__14.getRawRoot()).invoke(((IFn)const__15.getRawRoot()).invoke(((IFn)const__16.getRawRoot()).invoke(PersistentArrayMap.EMPTY, this), __meta), key));
		}

		public static PullAttrName16428 __interop_ctor_16446(Type type, object __temp_1, object __temp_2, object __temp_3)
		{
			CallSite<Func<CallSite, Type, object, object, object, object>> site = __InternalDynamicExpressionInits_16442.sf3;
			return (PullAttrName16428)site.Target(site, type, __temp_1, __temp_2, __temp_3);
		}

		/// <summary>
		/// Same branching as assoc, but through the separate call sites sf4 and sf5.
		/// </summary>
		public override Associative AssocAssociative(object key, object value)
		{
			object identicalFn = const__10.getRawRoot();
			object k = key;
			object isAttr = ((IFn)identicalFn).invoke(const__0, k);
			return (Associative)(isAttr == null || isAttr is bool && !(bool)isAttr ? __interop_ctor_16448(typeof(PullAttrName), attr, __meta, ((IFn)const__11.getRawRoot()).invoke(__extmap, key, value)) : __interop_ctor_16447(typeof(PullAttrName), value, __meta, __extmap));
		}

		public static PullAttrName16428 __interop_ctor_16447(Type type, object __temp_1, object __temp_2, object __temp_3)
		{
			CallSite<Func<CallSite, Type, object, object, object, object>> site = __InternalDynamicExpressionInits_16442.sf4;
			return (PullAttrName16428)site.Target(site, type, __temp_1, __temp_2, __temp_3);
		}

		public static PullAttrName16428 __interop_ctor_16448(Type type, object __temp_1, object __temp_2, object __temp_3)
		{
			CallSite<Func<CallSite, Type, object, object, object, object>> site = __InternalDynamicExpressionInits_16442.sf5;
			return (PullAttrName16428)site.Target(site, type, __temp_1, __temp_2, __temp_3);
		}

		/// <summary>
		/// Uses the same arithmetic as count: 1 plus the extension size.
		/// </summary>
		public override int GetCount()
		{
			return RT.intCast(Numbers.add(1L, (long)RT.count(__extmap)));
		}

		public override IPersistentCollection ConsCollection(object entry)
		{
			return (IPersistentCollection)((IFn)const__8).invoke(this, entry);
		}

		public override int GetSize()
		{
			return RT.intCast(Numbers.add(1L, (long)RT.count(__extmap)));
		}

		public override int get_Count()
		{
			return this.count();
		}

		/// <summary>
		/// Reports a fixed size, because the dictionary mutators below all throw.
		/// </summary>
		public override bool get_IsFixedSize()
		{
			return RT.booleanCast(true);
		}

		public override bool get_IsReadOnly()
		{
			return RT.booleanCast(true);
		}

		public override bool get_IsSynchronized()
		{
			return RT.booleanCast(true);
		}

		public override object get_Item(object key)
		{
			return this.valAt(key);
		}

		/// <summary>
		/// Throws, since instances are immutable; use assoc instead.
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
		/// Wraps the key sequence in a set so it can serve as an ICollection.
		/// </summary>
		public override ICollection get_Keys()
		{
			return (ICollection)((IFn)const__2.getRawRoot()).invoke(((IFn)const__4.getRawRoot()).invoke(this));
		}

		public override object get_SyncRoot()
		{
			return (object)this;
		}

		/// <summary>
		/// Builds a set, so equal values collapse: attr :a with extension {:x :a} gives a
		/// one-element collection.
		/// </summary>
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

		public override void CopyTo(Array array, int index)
		{
			// Throws InvalidOperationException rather than copying entries.
			throw new InvalidOperationException();
		}

		public override IDictionaryEnumerator GetEnumerator2()
		{
			// Wraps this record, viewed as an IDictionary, in a read-only enumerator.
			return (IDictionaryEnumerator)new clojure.lang.Runtime.ImmutableDictionaryEnumerator((IDictionary)this);
		}

		public override IEnumerator GetRecordEnumerator()
		{
			// Uses const__1, which holds the same single :attr key as const__18.
			return (IEnumerator)(IEnumerator<object>)new RecordEnumerable((ILookup)this, (IPersistentVector)const__1, (IEnumerator)RT.iter(__extmap)).GetEnumerator();
		}

		/// <summary>
		/// Returns false for every arity.
		/// </summary>
		public override bool HasArity(int arity)
		{
			return false;
		}
	}
}
