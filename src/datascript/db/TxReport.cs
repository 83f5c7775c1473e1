/*
 * Holds a transaction's result as an immutable map: five fixed fields (db-before, db-after,
 * tx-data, tempids, tx-meta) plus an extension map for any other key. Lookups send a key by the
 * low three bits of its hash to one candidate field, compare by reference, and otherwise fall back
 * to the extension map. Changing a field or an extra key builds a new instance through dynamic
 * constructor call sites and carries over metadata and the extension map. Removing one of the five
 * field keys instead yields a plain persistent map. The static constructor fills the keyword and
 * core-var constants that the other members read, and the .NET mutators throw.
 */
using System;
using System.Runtime.CompilerServices;
using clojure.lang;
using Tuple = clojure.lang.Tuple;
using clojure.lang.Runtime;

namespace datascript.db
{

    /// <summary>
    /// Field values, metadata and the extension map are stored in the base type; this class
    /// supplies the map behaviour over them. __extmap may be null, and count, seq and lookup then
    /// treat it as an empty map because RT.count(null) is 0 and RT.get on null returns notFound.
    /// </summary>
    [Serializable]
    public class TxReport : DeftypeBase.datascript.db.TxReport15860, IObj, IPersistentMap, Associative, ILookup, IPersistentCollection, IHashEq, Counted, IRecord, IKeywordLookup
    {
        static TxReport()
        {
            // Keywords are interned, so these constants are the same objects that callers get for
            // :db-before and so on, which lets valAt and getLookupThunk compare them with ==
            // instead of equality.
            const__0 = RT.keyword(null, "db-before");
            const__1 = RT.keyword(null, "db-after");
            const__2 = RT.keyword(null, "tx-data");
            const__3 = RT.keyword(null, "tempids");
            const__4 = RT.keyword(null, "tx-meta");
            // The field keywords in declaration order; const__22 holds the same order. Each
            // enumerator reads one of the two, so both must stay in step with seq and getBasis or
            // iteration order will differ between APIs.
            const__5 = (AFn)Tuple.create(RT.keyword(null, "db-before"), RT.keyword(null, "db-after"), RT.keyword(null, "tx-data"), RT.keyword(null, "tempids"), RT.keyword(null, "tx-meta"));
            const__6 = RT.var("clojure.core", "set");
            const__7 = RT.var("clojure.core", "vals");
            const__8 = RT.var("clojure.core", "keys");
            const__9 = RT.var("clojure.core", "+");
            // 5 is the number of fixed fields, the same figure count adds to the size of the
            // extension map.
            const__10 = 5;
            const__11 = RT.var("clojure.core", "count");
            const__12 = RT.var("clojure.core", "imap-cons");
            const__13 = 5;
            const__14 = RT.var("clojure.core", "identical?");
            const__15 = RT.var("clojure.core", "assoc");
            const__16 = RT.var("clojure.core", "contains?");
            // An unordered set of the field keys, used by without only to test membership, so the
            // element order here does not matter.
            const__17 = (AFn)PersistentHashSet.create(new Object[] { RT.keyword(null, "tempids"), RT.keyword(null, "db-after"), RT.keyword(null, "db-before"), RT.keyword(null, "tx-data"), RT.keyword(null, "tx-meta") });
            const__18 = RT.var("clojure.core", "dissoc");
            const__19 = RT.var("clojure.core", "with-meta");
            const__20 = RT.var("clojure.core", "into");
            const__21 = RT.var("clojure.core", "not-empty");
            const__22 = (AFn)Tuple.create(RT.keyword(null, "db-before"), RT.keyword(null, "db-after"), RT.keyword(null, "tx-data"), RT.keyword(null, "tempids"), RT.keyword(null, "tx-meta"));
            const__23 = RT.var("clojure.core", "seq");
            const__24 = RT.var("clojure.core", "concat");
            const__25 = RT.var("clojure.core", "not");
            const__26 = RT.var("clojure.core", "boolean");
            const__27 = RT.var("clojure.core", "class");
            const__28 = RT.var("clojure.core", "=");
            const__29 = RT.var("clojure.core", "str");
            const__30 = 5;
            const__31 = RT.var("clojure.core", "get");
            const__32 = RT.var("clojure.core", "zero?");
            const__33 = RT.var("clojure.core", "int");
            const__34 = RT.var("clojure.core", "bit-xor");
            const__35 = 104750140;
        }

        /// <summary>
        /// Every other constructor funnels into this one, and the interop call sites produce new
        /// instances with these same argument shapes.
        /// </summary>
        public TxReport(Object db_before, Object db_after, Object tx_data, Object tempids, Object tx_meta, Object meta, Object extmap, int hash, int hasheq)
            : base(db_before, db_after, tx_data, tempids, tx_meta, meta, extmap, hash, hasheq)
        {
        }

        /// <summary>
        /// For a report with no metadata and no extra keys: meta and extmap are null and both hash
        /// arguments are 0.
        /// </summary>
        public TxReport(Object db_before, Object db_after, Object tx_data, Object tempids, Object tx_meta)
            : this(db_before, db_after, tx_data, tempids, tx_meta, null, null, 0, 0)
        {
        }

        /// <summary>
        /// Same as the five-field form but keeps caller-supplied metadata and extension map, still
        /// passing 0 for both hash arguments.
        /// </summary>
        public TxReport(Object db_before, Object db_after, Object tx_data, Object tempids, Object tx_meta, Object meta, Object extmap)
            : this(db_before, db_after, tx_data, tempids, tx_meta, meta, extmap, 0, 0)
        {
        }

        public static IPersistentVector getBasis()
        {
            // Field names as plain symbols in the same order as the constructor parameters and as
            // seq.
            return Tuple.create(Symbol.intern(null, "db-before"), Symbol.intern(null, "db-after"), Symbol.intern(null, "tx-data"), Symbol.intern(null, "tempids"), Symbol.intern(null, "tx-meta"));
        }

        public static TxReport create(IPersistentMap vals)
        {
            Keyword key;
            // Each field key is read and then removed, so only unknown keys remain in vals at the
            // end; a missing field reads as null rather than failing.
            Object db_before = ((ILookup)vals).valAt((key = Keyword.intern("db-before")), null);
            vals = vals.without(key);
            Object db_after = ((ILookup)vals).valAt((key = Keyword.intern("db-after")), null);
            vals = vals.without(key);
            Object tx_data = ((ILookup)vals).valAt((key = Keyword.intern("tx-data")), null);
            vals = vals.without(key);
            Object tempids = ((ILookup)vals).valAt((key = Keyword.intern("tempids")), null);
            vals = vals.without(key);
            Object tx_meta = ((ILookup)vals).valAt((key = Keyword.intern("tx-meta")), null);
            vals = vals.without(key);
            // RT.seqOrElse turns an empty remainder into null. For example, {:db-before a, :x 1}
            // gives db_before = a, the other four fields null, and extmap {:x 1}, while
            // {:db-before a} gives extmap null.
            return new TxReport(db_before, db_after, tx_data, tempids, tx_meta, (Object)null, (Object)RT.seqOrElse(vals), 0, 0);
        }

        public override Boolean Equals(object obj)
        {
            // Compares by map contents through APersistentMap.mapEquals, with this passed as an
            // ordinary persistent map.
            return APersistentMap.mapEquals((IPersistentMap)this, obj);
        }

        public override IPersistentMap meta()
        {
            // Returns whatever metadata the base holds, which is null for instances built through
            // the short constructors or create.
            return (IPersistentMap)__meta;
        }

        public override IObj withMeta(IPersistentMap meta)
        {
            // Copies the fields, the extension map and both cached hash values and swaps only the
            // metadata, so the original instance is unchanged.
            return (IObj)__interop_ctor_15899(typeof(TxReport), db_before, db_after, tx_data, tempids, tx_meta, meta, __extmap, __hash, __hasheq);
        }

        public static DeftypeBase.datascript.db.TxReport15860 __interop_ctor_15899(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4, object __temp_5, object __temp_6, object __temp_7, int __temp_8, int __temp_9)
        {
            // Dispatches through the sf0 call site with the nine-argument constructor shape. The
            // cast to the base type throws if the site yields another type.
            CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, int, int, object>> site = __InternalDynamicExpressionInits_15898.sf0;
            return (DeftypeBase.datascript.db.TxReport15860)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4, __temp_5, __temp_6, __temp_7, __temp_8, __temp_9);
        }

        public override object valAt(object k)
        {
            // Passes null as notFound, so a missing key and a field holding null both return null
            // here.
            return this.valAt(k, null);
        }

        public override object valAt(object k, object notFound)
        {
            Object kw = k;
            // Takes the low three bits of the key's hash (0–7) to pick the one field that could
            // match. Buckets 3, 5 and 7 have no field, so such keys go straight to the extension
            // map.
            switch ((Util.hash(kw) >> 0 & 7) - 0)
            {
                case 0:
                    // The == test is reference identity. A non-keyword or a different keyword
                    // whose hash lands in this bucket breaks out and is then looked up in the
                    // extension map.
                    if (kw == (object)const__0)
                    {
                        return db_before;
                    }

                    break;
                case 1:
                    if (kw == (object)const__4)
                    {
                        return tx_meta;
                    }

                    break;
                case 2:
                    if (kw == (object)const__3)
                    {
                        return tempids;
                    }

                    break;
                case 4:
                    if (kw == (object)const__1)
                    {
                        return db_after;
                    }

                    break;
                case 6:
                    if (kw == (object)const__2)
                    {
                        return tx_data;
                    }

                    break;
            }

            // Any key other than the five field keywords is looked up here, with the caller's
            // notFound returned when it is absent.
            return RT.get(__extmap, k, notFound);
        }

        public override ILookupThunk getLookupThunk(Keyword k)
        {
            // The thunk is given the runtime class of this instance, obtained through
            // clojure.core/class, together with null metadata.
            Object gclass = ((IFn)const__27.getRawRoot()).invoke(this);
            object kw = k;
            // Uses the same hash-bucket routing as valAt, so a field added to one switch must be
            // added to the other with the same bucket.
            switch ((Util.hash(kw) >> 0 & 7) - 0)
            {
                case 0:
                    if (kw == (object)const__0)
                    {
                        return (ILookupThunk)new DbBeforeLookupThunk((IPersistentMap)null, gclass);
                    }

                    break;
                case 1:
                    if (kw == (object)const__4)
                    {
                        return (ILookupThunk)new TxMetaLookupThunk((IPersistentMap)null, gclass);
                    }

                    break;
                case 2:
                    if (kw == (object)const__3)
                    {
                        return (ILookupThunk)new TempidsLookupThunk((IPersistentMap)null, gclass);
                    }

                    break;
                case 4:
                    if (kw == (object)const__1)
                    {
                        return (ILookupThunk)new DbAfterLookupThunk((IPersistentMap)null, gclass);
                    }

                    break;
                case 6:
                    if (kw == (object)const__2)
                    {
                        return (ILookupThunk)new TxDataLookupThunk((IPersistentMap)null, gclass);
                    }

                    break;
            }

            // Null means no field thunk exists for this keyword, which includes every key held
            // only in the extension map.
            return null;
        }

        public override int count()
        {
            // Five fixed fields plus the extension map size. For example, two extra keys give 7,
            // and a null extension map gives 5. Fields holding null still count.
            return RT.intCast(Numbers.add(5L, (long)RT.count(__extmap)));
        }

        public override IPersistentCollection empty()
        {
            // Raises with the message "Can't create empty: datascript.db.TxReport", built by
            // clojure.core/str, because a record cannot exist without its fields.
            throw new InvalidOperationException((String)((IFn)const__29.getRawRoot()).invoke("Can't create empty: ", "datascript.db.TxReport"));
        }

        public override IPersistentMap cons(object entry)
        {
            // Adding an entry is delegated to clojure.core/imap-cons, which receives this record
            // and the entry.
            return (IPersistentMap)((IFn)const__12).invoke(this, entry);
        }

        public override IMapEntry entryAt(object k)
        {
            // Passing this as the notFound sentinel separates an absent key from a key whose value
            // is null: only a true miss returns the record itself and yields a null entry.
            object found = this.valAt(k, this);
            return (IMapEntry)(!Util.identical(this, found) ? MapEntry.create(k, found) : null);
        }

        public override ISeq seq()
        {
            // Entries come out as db-before, db-after, tx-data, tempids, tx-meta and then the
            // extension map entries. The five field entries are present even when their values are
            // null.
            return (ISeq)((IFn)const__23.getRawRoot()).invoke(((IFn)const__24.getRawRoot()).invoke(Tuple.create(MapEntry.create(const__0, db_before), MapEntry.create(const__1, db_after), MapEntry.create(const__2, tx_data), MapEntry.create(const__3, tempids), MapEntry.create(const__4, tx_meta)), __extmap));
        }

        public override System.Collections.Generic.IEnumerator<IMapEntry> __n340d4d2c9f7d68221693fc07()
        {
            // Generic enumeration walks the field keys in const__22 order through this record's
            // lookup and then the extension map iterator.
            return (System.Collections.Generic.IEnumerator<IMapEntry>)((System.Collections.Generic.IEnumerator<object>)new RecordEnumerable((ILookup)this, (IPersistentVector)const__22, (System.Collections.IEnumerator)RT.iter(__extmap)).GetEnumerator());
        }

        public override IPersistentMap assoc(object k, object val)
        {
            // clojure.core/identical? is fetched once and reused for each field comparison below.
            Object identical = const__14.getRawRoot();
            object kw = k;
            object isDbBefore;
            // A result counts as a match when it is neither null nor false, which is Clojure
            // truthiness. A match rebuilds the record with only db_before replaced and keeps
            // metadata and the extension map.
            if ((isDbBefore = (object)((IFn)identical).invoke(const__0, kw)) != null && (!(isDbBefore is Boolean) || (Boolean)isDbBefore))
            {
                return (IPersistentMap)__interop_ctor_15900(typeof(TxReport), val, db_after, tx_data, tempids, tx_meta, __meta, __extmap);
            }

            object isDbAfter;
            if ((isDbAfter = (object)((IFn)identical).invoke(const__1, kw)) != null && (!(isDbAfter is Boolean) || (Boolean)isDbAfter))
            {
                return (IPersistentMap)__interop_ctor_15901(typeof(TxReport), db_before, val, tx_data, tempids, tx_meta, __meta, __extmap);
            }

            object isTxData;
            if ((isTxData = (object)((IFn)identical).invoke(const__2, kw)) != null && (!(isTxData is Boolean) || (Boolean)isTxData))
            {
                return (IPersistentMap)__interop_ctor_15902(typeof(TxReport), db_before, db_after, val, tempids, tx_meta, __meta, __extmap);
            }

            object isTempids;
            if ((isTempids = (object)((IFn)identical).invoke(const__3, kw)) != null && (!(isTempids is Boolean) || (Boolean)isTempids))
            {
                return (IPersistentMap)__interop_ctor_15903(typeof(TxReport), db_before, db_after, tx_data, val, tx_meta, __meta, __extmap);
            }

            object isTxMeta = ((IFn)identical).invoke(const__4, kw);
            // If no field matches, the key goes into the extension map through clojure.core/assoc.
            // For example, assoc of :x 1 on a report with null extmap gives a new report whose
            // extension map is {:x 1} and whose count becomes 6.
            return (IPersistentMap)(isTxMeta != null && (!(isTxMeta is Boolean) || (Boolean)isTxMeta) ? __interop_ctor_15904(typeof(TxReport), db_before, db_after, tx_data, tempids, val, __meta, __extmap) : __interop_ctor_15905(typeof(TxReport), db_before, db_after, tx_data, tempids, tx_meta, __meta, (object)((IFn)const__15.getRawRoot()).invoke(__extmap, k, val)));
        }

        public static DeftypeBase.datascript.db.TxReport15860 __interop_ctor_15900(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4, object __temp_5, object __temp_6, object __temp_7)
        {
            // Each of these seven-argument helpers owns its own call site (sf1 to sf13) but passes
            // field values, metadata and extension map in the same order. None of them passes the
            // cached hash values.
            CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> site = __InternalDynamicExpressionInits_15898.sf1;
            return (DeftypeBase.datascript.db.TxReport15860)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4, __temp_5, __temp_6, __temp_7);
        }

        public static DeftypeBase.datascript.db.TxReport15860 __interop_ctor_15901(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4, object __temp_5, object __temp_6, object __temp_7)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> site = __InternalDynamicExpressionInits_15898.sf2;
            return (DeftypeBase.datascript.db.TxReport15860)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4, __temp_5, __temp_6, __temp_7);
        }

        public static DeftypeBase.datascript.db.TxReport15860 __interop_ctor_15902(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4, object __temp_5, object __temp_6, object __temp_7)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> site = __InternalDynamicExpressionInits_15898.sf3;
            return (DeftypeBase.datascript.db.TxReport15860)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4, __temp_5, __temp_6, __temp_7);
        }

        public static DeftypeBase.datascript.db.TxReport15860 __interop_ctor_15903(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4, object __temp_5, object __temp_6, object __temp_7)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> site = __InternalDynamicExpressionInits_15898.sf4;
            return (DeftypeBase.datascript.db.TxReport15860)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4, __temp_5, __temp_6, __temp_7);
        }

        public static DeftypeBase.datascript.db.TxReport15860 __interop_ctor_15904(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4, object __temp_5, object __temp_6, object __temp_7)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> site = __InternalDynamicExpressionInits_15898.sf5;
            return (DeftypeBase.datascript.db.TxReport15860)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4, __temp_5, __temp_6, __temp_7);
        }

        public static DeftypeBase.datascript.db.TxReport15860 __interop_ctor_15905(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4, object __temp_5, object __temp_6, object __temp_7)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> site = __InternalDynamicExpressionInits_15898.sf6;
            return (DeftypeBase.datascript.db.TxReport15860)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4, __temp_5, __temp_6, __temp_7);
        }

        /// <summary>
        /// Unlike assoc, this refuses to replace an existing key.
        /// </summary>
        public override IPersistentMap assocEx(object k, object v)
        {
            // containsKey decides the refusal, so any key the record reports as present throws
            // instead of being overwritten.
            if (this.containsKey(k))
            {
                throw new Exception("Key already present");
            }
            else
            {
                return this.assoc(k, v);
            }
        }

        public override IPersistentMap without(object k)
        {
            // Tests whether k is one of the five field keys, using the const__17 set and
            // clojure.core/contains?.
            object isField = ((IFn)const__16.getRawRoot()).invoke(const__17, k);
            // For a non-field key, the key is dissoc'd from the extension map and not-empty turns
            // an emptied map back into null. For a field key, the record is poured into an empty
            // array map, given this metadata and then has the key removed, so the result is a
            // plain map rather than a TxReport.
            return (IPersistentMap)(isField == null || (isField is Boolean && !(Boolean)isField) ? __interop_ctor_15906(typeof(TxReport), db_before, db_after, tx_data, tempids, tx_meta, __meta, (object)((IFn)const__21.getRawRoot()).invoke(((IFn)const__18.getRawRoot()).invoke(__extmap, k))) : (object)((IFn)const__18.getRawRoot()).invoke(((IFn)const__19.getRawRoot()).invoke(((IFn)const__20.getRawRoot()).invoke(PersistentArrayMap.EMPTY, this), __meta), k));
        }

        public static DeftypeBase.datascript.db.TxReport15860 __interop_ctor_15906(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4, object __temp_5, object __temp_6, object __temp_7)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> site = __InternalDynamicExpressionInits_15898.sf7;
            return (DeftypeBase.datascript.db.TxReport15860)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4, __temp_5, __temp_6, __temp_7);
        }

        /// <summary>
        /// Has the same field-matching steps as assoc but is typed as Associative, so any change to
        /// assoc's field handling must be repeated here.
        /// </summary>
        public override Associative __n91bdb72e71ba818ea9b6e136(object key, object val)
        {
            Object identical = const__14.getRawRoot();
            object kw = key;
            object isDbBefore;
            if ((isDbBefore = (object)((IFn)identical).invoke(const__0, kw)) != null && (!(isDbBefore is Boolean) || (Boolean)isDbBefore))
            {
                return (Associative)__interop_ctor_15907(typeof(TxReport), val, db_after, tx_data, tempids, tx_meta, __meta, __extmap);
            }

            object isDbAfter;
            if ((isDbAfter = (object)((IFn)identical).invoke(const__1, kw)) != null && (!(isDbAfter is Boolean) || (Boolean)isDbAfter))
            {
                return (Associative)__interop_ctor_15908(typeof(TxReport), db_before, val, tx_data, tempids, tx_meta, __meta, __extmap);
            }

            object isTxData;
            if ((isTxData = (object)((IFn)identical).invoke(const__2, kw)) != null && (!(isTxData is Boolean) || (Boolean)isTxData))
            {
                return (Associative)__interop_ctor_15909(typeof(TxReport), db_before, db_after, val, tempids, tx_meta, __meta, __extmap);
            }

            object isTempids;
            if ((isTempids = (object)((IFn)identical).invoke(const__3, kw)) != null && (!(isTempids is Boolean) || (Boolean)isTempids))
            {
                return (Associative)__interop_ctor_15910(typeof(TxReport), db_before, db_after, tx_data, val, tx_meta, __meta, __extmap);
            }

            object isTxMeta = ((IFn)identical).invoke(const__4, kw);
            // A non-field key again goes into the extension map through clojure.core/assoc,
            // leaving the five fields and the metadata as they were.
            return (Associative)(isTxMeta != null && (!(isTxMeta is Boolean) || (Boolean)isTxMeta) ? __interop_ctor_15911(typeof(TxReport), db_before, db_after, tx_data, tempids, val, __meta, __extmap) : __interop_ctor_15912(typeof(TxReport), db_before, db_after, tx_data, tempids, tx_meta, __meta, (object)((IFn)const__15.getRawRoot()).invoke(__extmap, key, val)));
        }

        public static DeftypeBase.datascript.db.TxReport15860 __interop_ctor_15907(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4, object __temp_5, object __temp_6, object __temp_7)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> site = __InternalDynamicExpressionInits_15898.sf8;
            return (DeftypeBase.datascript.db.TxReport15860)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4, __temp_5, __temp_6, __temp_7);
        }

        public static DeftypeBase.datascript.db.TxReport15860 __interop_ctor_15908(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4, object __temp_5, object __temp_6, object __temp_7)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> site = __InternalDynamicExpressionInits_15898.sf9;
            return (DeftypeBase.datascript.db.TxReport15860)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4, __temp_5, __temp_6, __temp_7);
        }

        public static DeftypeBase.datascript.db.TxReport15860 __interop_ctor_15909(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4, object __temp_5, object __temp_6, object __temp_7)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> site = __InternalDynamicExpressionInits_15898.sf10;
            return (DeftypeBase.datascript.db.TxReport15860)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4, __temp_5, __temp_6, __temp_7);
        }

        public static DeftypeBase.datascript.db.TxReport15860 __interop_ctor_15910(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4, object __temp_5, object __temp_6, object __temp_7)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> site = __InternalDynamicExpressionInits_15898.sf11;
            return (DeftypeBase.datascript.db.TxReport15860)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4, __temp_5, __temp_6, __temp_7);
        }

        public static DeftypeBase.datascript.db.TxReport15860 __interop_ctor_15911(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4, object __temp_5, object __temp_6, object __temp_7)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> site = __InternalDynamicExpressionInits_15898.sf12;
            return (DeftypeBase.datascript.db.TxReport15860)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4, __temp_5, __temp_6, __temp_7);
        }

        public static DeftypeBase.datascript.db.TxReport15860 __interop_ctor_15912(Type type, object __temp_1, object __temp_2, object __temp_3, object __temp_4, object __temp_5, object __temp_6, object __temp_7)
        {
            CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> site = __InternalDynamicExpressionInits_15898.sf13;
            return (DeftypeBase.datascript.db.TxReport15860)site.Target(site, type, __temp_1, __temp_2, __temp_3, __temp_4, __temp_5, __temp_6, __temp_7);
        }

        public override int __n143e375b54a12c364671503c()
        {
            // Gives the same size as count: five plus the extension map entries.
            return RT.intCast(Numbers.add(5L, (long)RT.count(__extmap)));
        }

        public override IPersistentCollection __n63652787d44f2f4dfe36c090(object entry)
        {
            // Same delegation to imap-cons as cons, returned as IPersistentCollection.
            return (IPersistentCollection)((IFn)const__12).invoke(this, entry);
        }

        public override int __n95c1fc031f3a645cd146716e()
        {
            // A third copy of the count formula, so all three must change together if the field
            // set changes.
            return RT.intCast(Numbers.add(5L, (long)RT.count(__extmap)));
        }

        public override int get_Count()
        {
            // The .NET collection count is the same as the record's count, extension entries
            // included.
            return this.count();
        }

        public override Boolean get_IsFixedSize()
        {
            // Fixed size, read-only and synchronized all report true. Changes go through assoc and
            // without, which return new instances.
            return RT.booleanCast((object)true);
        }

        public override Boolean get_IsReadOnly()
        {
            return RT.booleanCast((object)true);
        }

        public override Boolean get_IsSynchronized()
        {
            return RT.booleanCast((object)true);
        }

        public override object get_Item(object k)
        {
            // Indexer reads use valAt with a null default, so a missing key gives null rather than
            // throwing.
            return this.valAt(k);
        }

        public override void set_Item(object k, object val)
        {
            // Each .NET mutator (set_Item, Remove, Add, Clear) throws NotSupportedException.
            throw new NotSupportedException();
        }

        public override void Remove(object k)
        {
            throw new NotSupportedException();
        }

        public override System.Collections.ICollection get_Keys()
        {
            // Keys are collected into a Clojure set, so their order is not the seq order.
            return (System.Collections.ICollection)((IFn)const__6.getRawRoot()).invoke(((IFn)const__8.getRawRoot()).invoke(this));
        }

        public override Object get_SyncRoot()
        {
            // The record itself serves as the sync root.
            return this;
        }

        public override System.Collections.ICollection get_Values()
        {
            // Values also go into a set, so two fields holding equal values count once. For
            // example, identical db_before and db_after give a Values collection smaller than
            // Count.
            return (System.Collections.ICollection)((IFn)const__6.getRawRoot()).invoke(((IFn)const__7.getRawRoot()).invoke(this));
        }

        public override void Add(object k, object v)
        {
            throw new NotSupportedException();
        }

        public override void Clear()
        {
            throw new NotSupportedException();
        }

        public override Boolean Contains(object k)
        {
            return this.containsKey(k);
        }

        public override void CopyTo(System.Array array, int i)
        {
            // Copying into an array always throws InvalidOperationException.
            throw new InvalidOperationException();
        }

        public override System.Collections.IDictionaryEnumerator __n963379ade8952e488784a616()
        {
            // Dictionary enumeration wraps this record, viewed as an IDictionary, in
            // ImmutableDictionaryEnumerator.
            return (System.Collections.IDictionaryEnumerator)new ImmutableDictionaryEnumerator((System.Collections.IDictionary)this);
        }

        public override System.Collections.IEnumerator __n6444e0aa272a36d38da71428()
        {
            // The non-generic enumerator walks const__5 order and then the extension map, matching
            // the generic one.
            return (System.Collections.IEnumerator)((System.Collections.Generic.IEnumerator<object>)new RecordEnumerable((ILookup)this, (IPersistentVector)const__5, (System.Collections.IEnumerator)RT.iter(__extmap)).GetEnumerator());
        }

        public override Boolean HasArity(int n)
        {
            // Reports false for every arity n.
            return false;
        }

    }
}
