/*
 * Implements an immutable map-shaped record with three fixed fields (rels, sources, rules) and an
 * extension map that holds any other key, plus metadata. Reads dispatch on the key's hash bucket
 * and then on reference identity against interned keywords, falling back to the extension map.
 * Every update returns a new instance, built through cached dynamic call sites, and leaves the
 * receiver unchanged. Removing a fixed field gives up the record shape and returns a plain map.
 * The static constructor fills the keyword, tuple, set and clojure.core var constants that every
 * method reads, and the mutating IDictionary members throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using clojure.lang;
using Tuple = clojure.lang.Tuple;

namespace datascript.query
{
    [Serializable]
    public partial class Context : DeftypeBase.datascript.query.Context20273, IObj, IPersistentMap, Associative, ILookup, IPersistentCollection, IRecord, IHashEq, IKeywordLookup, Counted
    {
        /// <summary>
        /// const__0..const__2 are the three field keywords. const__3 and const__20 both hold them
        /// in rels, sources, rules order for enumeration, and const__15 is the field-key set used
        /// by without. The vars are dereferenced through getRawRoot at each call, so they pick up
        /// the current root binding.
        /// </summary>
        static Context()
        {
            const__0 = RT.keyword(null, "rels");
            const__1 = RT.keyword(null, "sources");
            const__2 = RT.keyword(null, "rules");
            const__3 = (AFn)Tuple.create(RT.keyword(null, "rels"), RT.keyword(null, "sources"), RT.keyword(null, "rules"));
            const__4 = RT.var("clojure.core", "set");
            const__5 = RT.var("clojure.core", "vals");
            const__6 = RT.var("clojure.core", "keys");
            const__7 = RT.var("clojure.core", "+");
            const__8 = 3;
            const__9 = RT.var("clojure.core", "count");
            const__10 = RT.var("clojure.core", "imap-cons");
            const__11 = 3;
            const__12 = RT.var("clojure.core", "identical?");
            const__13 = RT.var("clojure.core", "assoc");
            const__14 = RT.var("clojure.core", "contains?");
            const__15 = (AFn)PersistentHashSet.create(new object[] { RT.keyword(null, "sources"), RT.keyword(null, "rules"), RT.keyword(null, "rels") });
            const__16 = RT.var("clojure.core", "dissoc");
            const__17 = RT.var("clojure.core", "with-meta");
            const__18 = RT.var("clojure.core", "into");
            const__19 = RT.var("clojure.core", "not-empty");
            const__20 = (AFn)Tuple.create(RT.keyword(null, "rels"), RT.keyword(null, "sources"), RT.keyword(null, "rules"));
            const__21 = RT.var("clojure.core", "seq");
            const__22 = RT.var("clojure.core", "concat");
            const__23 = RT.var("clojure.core", "not");
            const__24 = RT.var("clojure.core", "boolean");
            const__25 = RT.var("clojure.core", "class");
            const__26 = RT.var("clojure.core", "=");
            const__27 = RT.var("clojure.core", "str");
            const__28 = 3;
            const__29 = RT.var("clojure.core", "get");
            const__30 = RT.var("clojure.core", "zero?");
            const__31 = RT.var("clojure.core", "int");
            const__32 = RT.var("clojure.core", "bit-xor");
            const__33 = -291423824;
        }

        /// <summary>
        /// Hands every value to the base constructor unchanged; the overloads below pass zero for
        /// both hashes.
        /// </summary>
        public Context(object rels, object sources, object rules, object meta, object extmap, int hash, int hasheq) : base(rels, sources, rules, meta, extmap, hash, hasheq) { }

        public Context(object rels, object sources, object rules) : this(rels, sources, rules, null, null, 0, 0) { }

        public Context(object rels, object sources, object rules, object meta, object extmap) : this(rels, sources, rules, meta, extmap, 0, 0) { }

        /// <summary>
        /// Gives the field names as symbols, in the same order as the keyword tuples used for seq
        /// and enumeration.
        /// </summary>
        public static IPersistentVector getBasis() => Tuple.create(Symbol.intern("rels"), Symbol.intern("sources"), Symbol.intern("rules"));

        public override IPersistentMap meta() => (IPersistentMap)__meta;

        /// <summary>
        /// Copies fields, extension map and both cached hashes into a new instance through call
        /// site sf0, so only the metadata differs.
        /// </summary>
        public override IObj withMeta(IPersistentMap meta) => (IObj)__interop_ctor_20300(typeof(Context), rels, sources, rules, meta, __extmap, __hash, __hasheq);

        /// <summary>
        /// Each __interop_ctor helper invokes its own cached site with the target type and the
        /// field values, then casts the result to the base type. This helper is the only one that
        /// also passes the two hashes.
        /// </summary>
        public static DeftypeBase.datascript.query.Context20273 __interop_ctor_20300(Type type, object rels, object sources, object rules, object meta, object extmap, int hash, int hasheq)
        {
            var site = __InternalDynamicExpressionInits_20299.sf0;
            return (DeftypeBase.datascript.query.Context20273)site.Target(site, type, rels, sources, rules, meta, extmap, hash, hasheq);
        }

        /// <summary>
        /// Absent keys yield null.
        /// </summary>
        public override object valAt(object k) => valAt(k, default);

        public override object valAt(object k, object notFound)
        {
            object kw = k;
            // The shift by zero leaves the hash unchanged, and masking with 3 gives a bucket from
            // 0 to 3. Each field keyword is checked only in the bucket its hash falls in.
            var bucket = Util.hash(kw) >> 0 & 3;
            if(bucket == 1)
            {
                // The comparison is by reference, which works because keywords are interned. An
                // equal but non-identical key, or any key in bucket 0, falls through to the
                // extension map.
                if(kw == (object)const__2)
                {
                    return rules;
                }
            }
            if(bucket == 2)
            {
                if(kw == (object)const__0)
                {
                    return rels;
                }
            }
            if(bucket == 3)
            {
                if(kw == (object)const__1)
                {
                    return sources;
                }
            }
            // Also covers a null extension map, in which case notFound is returned.
            return RT.get(__extmap, k, notFound);
        }

        /// <summary>
        /// Captures this object's class so the returned thunk can be tied to it. Returns a thunk
        /// only for the three field keywords, and null for any other keyword, including keys stored
        /// in the extension map.
        /// </summary>
        public override ILookupThunk getLookupThunk(Keyword k)
        {
            object gclass = ((IFn)const__25.getRawRoot()).invoke(this);
            var bucket = Util.hash(k) >> 0 & 3;
            object kw = k;
            if(bucket == 1)
            {
                if(kw == (object)const__2)
                {
                    return new RulesLookupThunk(default, gclass);
                }
            }
            if(bucket == 2)
            {
                if(kw == (object)const__0)
                {
                    return new Context.RelsLookupThunk(default, gclass);
                }
            }
            if(bucket == 3)
            {
                if(kw == (object)const__1)
                {
                    return new SourcesLookupThunk(default, gclass);
                }
            }
            return default;
        }

        /// <summary>
        /// The three fields always count, even when null. For example, two extension entries give 3
        /// + 2 = 5, and a null extension map gives 3.
        /// </summary>
        public override int count() => RT.intCast(Numbers.add(3, RT.count(__extmap)));

        /// <summary>
        /// A record cannot exist without its fixed fields, so there is no empty instance to return.
        /// </summary>
        public override IPersistentCollection empty() => throw new InvalidOperationException((string)((IFn)const__27.getRawRoot()).invoke("Can't create empty: ", "datascript.query.Context"));

        /// <summary>
        /// Calls the imap-cons var directly rather than through getRawRoot, so each entry is added
        /// by going through assoc.
        /// </summary>
        public override IPersistentMap cons(object entry) => (IPersistentMap)const__10.invoke(this, entry);

        public override IMapEntry entryAt(object k)
        {
            // Passes this as the not-found sentinel, so a field whose value is null still produces
            // an entry, while a truly absent key gives null.
            object found = valAt(k, this);
            return (IMapEntry)(!Util.identical(this, found) ? MapEntry.create(k, found) : default);
        }

        /// <summary>
        /// Lists the fixed fields first, in rels, sources, rules order, then the extension entries.
        /// The result is never empty.
        /// </summary>
        public override ISeq seq() => (ISeq)((IFn)const__21.getRawRoot()).invoke(((IFn)const__22.getRawRoot()).invoke(Tuple.create(MapEntry.create(const__0, rels), MapEntry.create(const__1, sources), MapEntry.create(const__2, rules)), __extmap));

        /// <summary>
        /// Enumerates the field keys from const__20 through this lookup, then continues with the
        /// extension map's iterator.
        /// </summary>
        public override IEnumerator<IMapEntry> __n340d4d2c9f7d68221693fc07() => (IEnumerator<IMapEntry>)(IEnumerator<object>)new RecordEnumerable((ILookup)this, (IPersistentVector)const__20, (IEnumerator)RT.iter(__extmap)).GetEnumerator();

        public override IPersistentMap assoc(object k, object val)
        {
            object kw = k;
            // Fields are tested in rels, sources, rules order. A match replaces only that field
            // and keeps metadata and the extension map, but the cached hashes are not carried
            // over.
            if(RT.booleanCast(((IFn)const__12.getRawRoot()).invoke(const__0, kw)))
            {
                return __interop_ctor_20301(typeof(Context), val, sources, rules, __meta, __extmap);
            }
            if(RT.booleanCast(((IFn)const__12.getRawRoot()).invoke(const__1, kw)))
            {
                return __interop_ctor_20302(typeof(Context), rels, val, rules, __meta, __extmap);
            }
            object isRules = ((IFn)const__12.getRawRoot()).invoke(const__2, kw);
            // Applies the Clojure truth rule, in which only null and false count as false; the
            // branches above get the same result from RT.booleanCast.
            bool notRules = isRules == default || (isRules is bool && !(bool)isRules);
            if(!notRules)
            {
                return __interop_ctor_20303(typeof(Context), rels, sources, val, __meta, __extmap);
            }
            // A key that is not a field is stored in the extension map; assoc onto a null
            // extension map starts a new map.
            return __interop_ctor_20304(typeof(Context), rels, sources, rules, __meta, ((IFn)const__13.getRawRoot()).invoke(__extmap, k, val));
        }

        /// <summary>
        /// This helper and the next three share one shape, each bound to its own site (sf1 to sf4),
        /// one per branch of assoc.
        /// </summary>
        public static DeftypeBase.datascript.query.Context20273 __interop_ctor_20301(Type type, object rels, object sources, object rules, object meta, object extmap)
        {
            var site = __InternalDynamicExpressionInits_20299.sf1;
            return (DeftypeBase.datascript.query.Context20273)site.Target(site, type, rels, sources, rules, meta, extmap);
        }

        public static DeftypeBase.datascript.query.Context20273 __interop_ctor_20302(Type type, object rels, object sources, object rules, object meta, object extmap)
        {
            var site = __InternalDynamicExpressionInits_20299.sf2;
            return (DeftypeBase.datascript.query.Context20273)site.Target(site, type, rels, sources, rules, meta, extmap);
        }

        public static DeftypeBase.datascript.query.Context20273 __interop_ctor_20303(Type type, object rels, object sources, object rules, object meta, object extmap)
        {
            var site = __InternalDynamicExpressionInits_20299.sf3;
            return (DeftypeBase.datascript.query.Context20273)site.Target(site, type, rels, sources, rules, meta, extmap);
        }

        public static DeftypeBase.datascript.query.Context20273 __interop_ctor_20304(Type type, object rels, object sources, object rules, object meta, object extmap)
        {
            var site = __InternalDynamicExpressionInits_20299.sf4;
            return (DeftypeBase.datascript.query.Context20273)site.Target(site, type, rels, sources, rules, meta, extmap);
        }

        public override IPersistentMap assocEx(object k, object v)
        {
            // Throws for any key already present, whether a field or an extension key; otherwise
            // it behaves exactly like assoc.
            if(this.containsKey(k))
            {
                throw new Exception("Key already present");
            }
            return this.assoc(k, v);
        }

        public override IPersistentMap without(object k)
        {
            object isField = ((IFn)const__14.getRawRoot()).invoke(const__15, k);
            bool notField = isField == default || (isField is bool && !(bool)isField);
            // Removing a field would break the record, so the method pours every entry into an
            // empty array map, reattaches the metadata and dissocs the key. For example, removing
            // rels yields a plain map of sources, rules and the extension keys.
            if(!notField)
            {
                return (IPersistentMap)((IFn)const__16.getRawRoot()).invoke(((IFn)const__17.getRawRoot()).invoke(((IFn)const__18.getRawRoot()).invoke(PersistentArrayMap.EMPTY, this), __meta), k);
            }
            // not-empty turns an extension map emptied by dissoc into null, which keeps the same
            // convention as create.
            return __interop_ctor_20305(typeof(Context), rels, sources, rules, __meta, ((IFn)const__19.getRawRoot()).invoke(((IFn)const__16.getRawRoot()).invoke(__extmap, k)));
        }

        public static DeftypeBase.datascript.query.Context20273 __interop_ctor_20305(Type type, object rels, object sources, object rules, object meta, object extmap)
        {
            var site = __InternalDynamicExpressionInits_20299.sf5;
            return (DeftypeBase.datascript.query.Context20273)site.Target(site, type, rels, sources, rules, meta, extmap);
        }

        /// <summary>
        /// Mirrors assoc branch for branch, but returns Associative and builds through sites sf6 to
        /// sf9.
        /// </summary>
        public override Associative __n91bdb72e71ba818ea9b6e136(object key, object val)
        {
            object kw = key;
            if(RT.booleanCast(((IFn)const__12.getRawRoot()).invoke(const__0, kw)))
            {
                return __interop_ctor_20306(typeof(Context), val, sources, rules, __meta, __extmap);
            }
            if(RT.booleanCast(((IFn)const__12.getRawRoot()).invoke(const__1, kw)))
            {
                return __interop_ctor_20307(typeof(Context), rels, val, rules, __meta, __extmap);
            }
            object isRules = ((IFn)const__12.getRawRoot()).invoke(const__2, kw);
            bool notRules = isRules == default || (isRules is bool && !(bool)isRules);
            if(!notRules)
            {
                return __interop_ctor_20308(typeof(Context), rels, sources, val, __meta, __extmap);
            }
            return __interop_ctor_20309(typeof(Context), rels, sources, rules, __meta, ((IFn)const__13.getRawRoot()).invoke(__extmap, key, val));
        }

        public static DeftypeBase.datascript.query.Context20273 __interop_ctor_20306(Type type, object rels, object sources, object rules, object meta, object extmap)
        {
            var site = __InternalDynamicExpressionInits_20299.sf6;
            return (DeftypeBase.datascript.query.Context20273)site.Target(site, type, rels, sources, rules, meta, extmap);
        }

        public static DeftypeBase.datascript.query.Context20273 __interop_ctor_20307(Type type, object rels, object sources, object rules, object meta, object extmap)
        {
            var site = __InternalDynamicExpressionInits_20299.sf7;
            return (DeftypeBase.datascript.query.Context20273)site.Target(site, type, rels, sources, rules, meta, extmap);
        }

        public static DeftypeBase.datascript.query.Context20273 __interop_ctor_20308(Type type, object rels, object sources, object rules, object meta, object extmap)
        {
            var site = __InternalDynamicExpressionInits_20299.sf8;
            return (DeftypeBase.datascript.query.Context20273)site.Target(site, type, rels, sources, rules, meta, extmap);
        }

        public static DeftypeBase.datascript.query.Context20273 __interop_ctor_20309(Type type, object rels, object sources, object rules, object meta, object extmap)
        {
            var site = __InternalDynamicExpressionInits_20299.sf9;
            return (DeftypeBase.datascript.query.Context20273)site.Target(site, type, rels, sources, rules, meta, extmap);
        }

        /// <summary>
        /// Uses the same three-plus-extension count formula as count.
        /// </summary>
        public override int __n143e375b54a12c364671503c() => RT.intCast(Numbers.add(3, RT.count(__extmap)));

        /// <summary>
        /// Same imap-cons delegation as cons.
        /// </summary>
        public override IPersistentCollection __n63652787d44f2f4dfe36c090(object entry) => (IPersistentCollection)const__10.invoke(this, entry);

        /// <summary>
        /// Uses the same three-plus-extension count formula as count.
        /// </summary>
        public override int __n95c1fc031f3a645cd146716e() => RT.intCast(Numbers.add(3, RT.count(__extmap)));

        /// <summary>
        /// Compares by map contents through APersistentMap.mapEquals rather than by concrete type.
        /// </summary>
        public override bool Equals(object obj) => APersistentMap.mapEquals((IPersistentMap)this, obj);

        public static Context create(IPersistentMap vals)
        {
            // Each field is read and then removed from vals, so only non-field keys are left for
            // the extension map. A missing field becomes null.
            Keyword relsKey = Keyword.intern("rels");
            object rels = ((ILookup)vals).valAt(relsKey, default);
            vals = vals.without(relsKey);
            Keyword sourcesKey = Keyword.intern("sources");
            object sources = ((ILookup)vals).valAt(sourcesKey, default);
            vals = vals.without(sourcesKey);
            Keyword rulesKey = Keyword.intern("rules");
            object rules = ((ILookup)vals).valAt(rulesKey, default);
            vals = vals.without(rulesKey);
            // Metadata starts out null. seqOrElse gives null for an empty remainder, so {:rels r
            // :x 1} produces rels r, null sources and rules, and an extension map of {:x 1}.
            return new Context(rels, sources, rules, default, RT.seqOrElse(vals));
        }

        public override int get_Count() => count();

        /// <summary>
        /// These three flags report true; the matching mutators below all throw
        /// NotSupportedException.
        /// </summary>
        public override bool get_IsFixedSize() => RT.booleanCast((object)true);

        public override bool get_IsReadOnly() => RT.booleanCast((object)true);

        public override bool get_IsSynchronized() => RT.booleanCast((object)true);

        /// <summary>
        /// The indexer goes through valAt, so an absent key returns null instead of throwing.
        /// </summary>
        public override object get_Item(object k) => valAt(k);

        public override void set_Item(object k, object val) => throw new NotSupportedException();

        public override void Remove(object k) => throw new NotSupportedException();

        /// <summary>
        /// Collects the keys into a Clojure set.
        /// </summary>
        public override ICollection get_Keys() => (ICollection)((IFn)const__4.getRawRoot()).invoke(((IFn)const__6.getRawRoot()).invoke(this));

        /// <summary>
        /// The instance itself serves as the synchronization root.
        /// </summary>
        public override object get_SyncRoot() => this;

        /// <summary>
        /// Because values go into a set, duplicates collapse: if rels and sources are both null,
        /// Values holds a single null.
        /// </summary>
        public override ICollection get_Values() => (ICollection)((IFn)const__4.getRawRoot()).invoke(((IFn)const__5.getRawRoot()).invoke(this));

        public override void Add(object k, object v) => throw new NotSupportedException();

        public override void Clear() => throw new NotSupportedException();

        public override bool Contains(object k) => containsKey(k);

        /// <summary>
        /// Unlike the other unsupported members, CopyTo throws InvalidOperationException.
        /// </summary>
        public override void CopyTo(System.Array array, int i) => throw new InvalidOperationException();

        /// <summary>
        /// The dictionary enumerator simply wraps this map.
        /// </summary>
        public override IDictionaryEnumerator __n963379ade8952e488784a616() => new clojure.lang.Runtime.ImmutableDictionaryEnumerator(this);

        /// <summary>
        /// Walks the fields in const__3 order, then the extension entries, just like the generic
        /// enumerator.
        /// </summary>
        public override System.Collections.IEnumerator __n6444e0aa272a36d38da71428() => (System.Collections.IEnumerator)(IEnumerator<object>)new RecordEnumerable((ILookup)this, (IPersistentVector)const__3, (IEnumerator)RT.iter(__extmap)).GetEnumerator();

        /// <summary>
        /// Reports that no arity is supported, whatever n is.
        /// </summary>
        public override bool HasArity(int n) => false;
    }
}
