/*
 * An immutable map with one fixed field, specs, stored on the instance; any other keys live in an
 * extension map, __extmap, and metadata lives in __meta. Reads go through valAt: the :specs
 * keyword resolves to the field, and every other key is looked up in __extmap. Updates (assoc,
 * without, withMeta) never mutate the instance; they build a new one through the __interop_ctor_*
 * helpers, each of which invokes its own cached dynamic call site from
 * __InternalDynamicExpressionInits_16881. The .NET IDictionary mutators throw, so the only way to
 * change a pattern is through the persistent map operations.
 */
namespace datascript.pull_parser {

    [System.Serializable]
    public partial class PullPattern : DeftypeBase.datascript.pull_parser.PullPattern16867, clojure.lang.IObj, clojure.lang.IPersistentMap, clojure.lang.Associative, clojure.lang.ILookup, IPullSpecComponent, clojure.lang.IPersistentCollection, clojure.lang.IRecord, clojure.lang.IHashEq, clojure.lang.IKeywordLookup, clojure.lang.Counted {
        /// <summary>
        /// Resolves keywords and clojure.core Vars once per type; methods call getRawRoot on the
        /// Vars at call time, so the current root binding is used. const__0 is the interned :specs
        /// keyword that valAt, assoc and without compare against.
        /// </summary>
        static PullPattern() {
            const__0 = global::clojure.lang.RT.keyword(null, "specs");
            // One-element vector [:specs] naming the fixed field; GetEnumerator3 hands it to
            // RecordEnumerable so the specs entry is produced before the __extmap entries.
            const__1 = (global::clojure.lang.AFn)global::clojure.lang.Tuple.create((global::clojure.lang.Keyword)const__0) as global::clojure.lang.AFn;
            const__2 = global::clojure.lang.RT.var("clojure.core", "set");
            const__3 = global::clojure.lang.RT.var("clojure.core", "vals");
            const__4 = global::clojure.lang.RT.var("clojure.core", "keys");
            const__5 = global::clojure.lang.RT.var("clojure.core", "+");
            const__6 = (object)(1);
            const__7 = global::clojure.lang.RT.var("clojure.core", "count");
            const__8 = global::clojure.lang.RT.var("clojure.core", "imap-cons");
            const__9 = (object)(1);
            const__10 = global::clojure.lang.RT.var("clojure.core", "identical?");
            const__11 = global::clojure.lang.RT.var("clojure.core", "assoc");
            const__12 = global::clojure.lang.RT.var("clojure.core", "contains?");
            // The set #{:specs}; without tests keys against it with contains? to decide whether a
            // removal drops the fixed field.
            const__13 = (global::clojure.lang.AFn)global::clojure.lang.PersistentHashSet.create(new object[] { const__0 }) as global::clojure.lang.AFn;
            const__14 = global::clojure.lang.RT.var("clojure.core", "dissoc");
            const__15 = global::clojure.lang.RT.var("clojure.core", "with-meta");
            const__16 = global::clojure.lang.RT.var("clojure.core", "into");
            const__17 = global::clojure.lang.RT.var("clojure.core", "not-empty");
            const__18 = (global::clojure.lang.AFn)global::clojure.lang.Tuple.create((global::clojure.lang.Keyword)const__0) as global::clojure.lang.AFn;
            const__19 = global::clojure.lang.RT.var("clojure.core", "seq");
            const__20 = global::clojure.lang.RT.var("clojure.core", "concat");
            const__21 = global::clojure.lang.RT.var("clojure.core", "not");
            const__22 = global::clojure.lang.RT.var("clojure.core", "boolean");
            const__23 = global::clojure.lang.RT.var("clojure.core", "class");
            const__24 = global::clojure.lang.RT.var("clojure.core", "=");
            const__25 = global::clojure.lang.RT.var("clojure.core", "str");
            const__26 = (object)(1);
            const__27 = global::clojure.lang.RT.var("clojure.core", "get");
            const__28 = global::clojure.lang.RT.var("clojure.core", "zero?");
            const__29 = global::clojure.lang.RT.var("clojure.core", "int");
            const__30 = global::clojure.lang.RT.var("clojure.core", "bit-xor");
            const__31 = (object)(610937506);
            const__32 = global::clojure.lang.RT.var("clojure.core", "transient");
            const__33 = global::clojure.lang.RT.var("clojure.core", "reduce");
            const__34 = global::clojure.lang.RT.var("datascript.pull-parser", "aggregate-specs");
            const__35 = global::clojure.lang.RT.keyword(null, "subpattern");
            const__36 = global::clojure.lang.RT.var("clojure.core", "update");
            const__37 = global::clojure.lang.RT.keyword(null, "attrs");
            const__38 = global::clojure.lang.RT.var("clojure.core", "persistent!");
        }
        /// <summary>
        /// The shorter overloads below chain here with null metadata, null or given extmap, and 0
        /// for both hash values.
        /// </summary>
        public PullPattern(object specs, object __meta, object __extmap, int __hash, int __hasheq)
            : base(specs, __meta, __extmap, __hash, __hasheq) {
        }
        public PullPattern(object specs) : this(specs, null, null, 0, 0) {

        }
        public PullPattern(object specs, object __meta, object __extmap) : this(specs, __meta, __extmap, 0, 0) {
        }
        /// <summary>
        /// The record's basis: the single symbol specs, matching the one fixed field.
        /// </summary>
        public static new global::clojure.lang.IPersistentVector getBasis() {
            return global::clojure.lang.Tuple.create(global::clojure.lang.Symbol.intern(null, "specs"));
        }
        /// <summary>
        /// Splits a plain map into field and extras, e.g. {:specs [a] :x 1} gives specs [a] and
        /// extmap {:x 1}, while {:specs [a]} gives a null extmap because seqOrElse turns the empty
        /// remainder into null; a map without :specs gives specs null.
        /// </summary>
        public static global::datascript.pull_parser.PullPattern create(global::clojure.lang.IPersistentMap __extmap) {
            global::clojure.lang.Keyword key;
            object specs = __extmap.valAt((global::clojure.lang.Keyword)(key = global::clojure.lang.Keyword.intern("specs")), null);
            __extmap = __extmap.without(key);
            return new PullPattern(specs, null, global::clojure.lang.RT.seqOrElse(__extmap));
        }
        /// <summary>
        /// Compares entry by entry as a map through mapEquals, so the result depends on the entries
        /// rather than on the instance.
        /// </summary>
        public override bool Equals(object obj) {
            return global::clojure.lang.APersistentMap.mapEquals((global::clojure.lang.IPersistentMap)this, obj);
        }
        public override global::clojure.lang.IPersistentMap meta() {
            return (global::clojure.lang.IPersistentMap)this.__meta;
        }
        /// <summary>
        /// Returns a new instance that keeps specs, extmap and both stored hash values and swaps
        /// only the metadata.
        /// </summary>
        public override global::clojure.lang.IObj withMeta(global::clojure.lang.IPersistentMap newMeta) {
            return (global::clojure.lang.IObj)__interop_ctor_16882(typeof(global::datascript.pull_parser.PullPattern), this.specs, newMeta, this.__extmap, this.__hash, this.__hasheq);
        }
        /// <summary>
        /// Builds an instance of type t through call site sf0 and casts the result to the base
        /// type; the other __interop_ctor_* helpers do the same with their own sites sf1 to sf5 and
        /// four arguments.
        /// </summary>
        public static global::DeftypeBase.datascript.pull_parser.PullPattern16867 __interop_ctor_16882(global::System.Type t, object specs, object meta, object extmap, int hash, int hasheq) {
            System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, global::System.Type, object, object, object, int, int, object>> site = global::datascript.pull_parser.__InternalDynamicExpressionInits_16881.sf0;
            return (global::DeftypeBase.datascript.pull_parser.PullPattern16867)site.Target(site, t, specs, meta, extmap, hash, hasheq);
        }
        public override object valAt(object key) {
            return this.valAt(key, null);
        }
        /// <summary>
        /// The hash switch is only a fast filter; the ReferenceEquals check then requires the exact
        /// :specs keyword instance, and any other key with that hash breaks out and falls through
        /// to the __extmap lookup.
        /// </summary>
        public override object valAt(object key, object notFound) {
            object lookupKey = key;
            switch (global::clojure.lang.Util.hash((object)lookupKey)) {
                case -1736369125:
                    if (ReferenceEquals(lookupKey, (object)const__0))
                        return (object)this.specs;
                    break;
            }
            return (object)global::clojure.lang.RT.get(this.__extmap, key, notFound);
        }
        /// <summary>
        /// Only :specs gets a thunk, built with the record's class as returned by
        /// clojure.core/class; null is returned for any other key.
        /// </summary>
        public override global::clojure.lang.ILookupThunk getLookupThunk(global::clojure.lang.Keyword key) {
            object recordClass = ((global::clojure.lang.IFn)const__23.getRawRoot()).invoke(this);
            object lookupKey = key;
            switch (global::clojure.lang.Util.hash((object)lookupKey)) {
                case -1736369125:
                    if (ReferenceEquals(lookupKey, (object)const__0))
                        return (global::clojure.lang.ILookupThunk)(object)new PullPatternSpecsThunk((global::clojure.lang.IPersistentMap)null, recordClass);
                    break;
            }
            return (global::clojure.lang.ILookupThunk)null;
        }
        /// <summary>
        /// The fixed field always counts, even when specs is null: an extmap of {:x 1} gives 1 + 1
        /// = 2, and a null extmap gives 1.
        /// </summary>
        public override int count() {
            return global::clojure.lang.RT.intCast((long)global::clojure.lang.Numbers.add(1L, (long)global::clojure.lang.RT.count(this.__extmap)));
        }
        /// <summary>
        /// A record with a fixed field has no empty form, so this always throws.
        /// </summary>
        public override global::clojure.lang.IPersistentCollection empty() {
            throw new global::System.InvalidOperationException((string)((global::clojure.lang.IFn)const__25.getRawRoot()).invoke("Can't create empty: ", "datascript.pull_parser.PullPattern"));
        }
        /// <summary>
        /// Invokes the imap-cons Var itself, not its raw root as most other calls here do, passing
        /// this map and the entry.
        /// </summary>
        public override global::clojure.lang.IPersistentMap cons(object entry) {
            return (global::clojure.lang.IPersistentMap)((global::clojure.lang.IFn)const__8).invoke(this, entry);
        }
        /// <summary>
        /// Passing the record itself as notFound lets a key mapped to null still produce an entry,
        /// while an absent key returns the sentinel and yields null.
        /// </summary>
        public override global::clojure.lang.IMapEntry entryAt(object k) {
            object found = this.valAt(k, this);
            return (global::clojure.lang.IMapEntry)(!ReferenceEquals(this, (object)found) ? global::clojure.lang.MapEntry.create(k, found) : null);
        }
        /// <summary>
        /// Concatenates the [:specs specs] entry with the __extmap entries, so the sequence always
        /// starts with specs and is never empty.
        /// </summary>
        public override global::clojure.lang.ISeq seq() {
            return (global::clojure.lang.ISeq)((global::clojure.lang.IFn)const__19.getRawRoot()).invoke(((global::clojure.lang.IFn)const__20.getRawRoot()).invoke(global::clojure.lang.Tuple.create(global::clojure.lang.MapEntry.create(const__0, this.specs)), this.__extmap));
        }
        /// <summary>
        /// Enumerates in the same order as seq, fixed field first, using the [:specs] vector from
        /// const__18.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerator<global::clojure.lang.IMapEntry> GetMapEntryEnumerator() {
            return (global::System.Collections.Generic.IEnumerator<global::clojure.lang.IMapEntry>)(object)(global::System.Collections.Generic.IEnumerator<object>)new global::clojure.lang.RecordEnumerable((global::clojure.lang.ILookup)this, (global::clojure.lang.IPersistentVector)const__18, (global::System.Collections.IEnumerator)global::clojure.lang.RT.iter(this.__extmap)).GetEnumerator();
        }
        /// <summary>
        /// Uses identical? with :specs and Clojure truthiness (null or false is false). e.g. assoc
        /// :specs v builds a new record with specs v and the same extmap through sf1; assoc :x 1
        /// keeps specs and assocs :x into extmap through sf2; neither path passes the stored hash
        /// values.
        /// </summary>
        public override global::clojure.lang.IPersistentMap assoc(object key, object newval) {
            object identicalFn = const__10.getRawRoot();
            object keyArg = key;
            object isSpecsKey = ((global::clojure.lang.IFn)identicalFn).invoke(const__0, keyArg);
            if (isSpecsKey == null || isSpecsKey is bool && !(bool)isSpecsKey)
                return (global::clojure.lang.IPersistentMap)__interop_ctor_16884(typeof(global::datascript.pull_parser.PullPattern), this.specs, this.__meta, (object)((global::clojure.lang.IFn)const__11.getRawRoot()).invoke(this.__extmap, key, newval));
            return (global::clojure.lang.IPersistentMap)__interop_ctor_16883(typeof(global::datascript.pull_parser.PullPattern), newval, this.__meta, this.__extmap);
        }
        public static global::DeftypeBase.datascript.pull_parser.PullPattern16867 __interop_ctor_16883(global::System.Type t, object specs, object meta, object extmap) {
            System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, global::System.Type, object, object, object, object>> site = global::datascript.pull_parser.__InternalDynamicExpressionInits_16881.sf1;
            return (global::DeftypeBase.datascript.pull_parser.PullPattern16867)site.Target(site, t, specs, meta, extmap);
        }
        public static global::DeftypeBase.datascript.pull_parser.PullPattern16867 __interop_ctor_16884(global::System.Type t, object specs, object meta, object extmap) {
            System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, global::System.Type, object, object, object, object>> site = global::datascript.pull_parser.__InternalDynamicExpressionInits_16881.sf2;
            return (global::DeftypeBase.datascript.pull_parser.PullPattern16867)site.Target(site, t, specs, meta, extmap);
        }
        /// <summary>
        /// Throws when containsKey reports the key as present; otherwise defers to assoc.
        /// </summary>
        public override global::clojure.lang.IPersistentMap assocEx(object key, object val) {
            if (this.containsKey(key))
                throw new global::System.Exception("Key already present");
            return this.assoc(key, val);
        }
        /// <summary>
        /// A key other than :specs is dissoc'd from extmap, and not-empty turns an emptied extmap
        /// into null. Removing :specs pours every entry into an empty array map with into, carries
        /// the metadata over with with-meta, then dissocs :specs, so {:specs s :x 1} becomes the
        /// plain map {:x 1}, not a PullPattern.
        /// </summary>
        public override global::clojure.lang.IPersistentMap without(object key) {
            object isBasisKey = ((global::clojure.lang.IFn)const__12.getRawRoot()).invoke(const__13, key);
            if (isBasisKey == null || isBasisKey is bool && !(bool)isBasisKey)
                return (global::clojure.lang.IPersistentMap)__interop_ctor_16885(typeof(global::datascript.pull_parser.PullPattern), this.specs, this.__meta, (object)((global::clojure.lang.IFn)const__17.getRawRoot()).invoke(((global::clojure.lang.IFn)const__14.getRawRoot()).invoke(this.__extmap, key)));
            return (global::clojure.lang.IPersistentMap)((global::clojure.lang.IFn)const__14.getRawRoot()).invoke(((global::clojure.lang.IFn)const__15.getRawRoot()).invoke(((global::clojure.lang.IFn)const__16.getRawRoot()).invoke(global::clojure.lang.PersistentArrayMap.EMPTY, this), this.__meta), key);
        }
        public static global::DeftypeBase.datascript.pull_parser.PullPattern16867 __interop_ctor_16885(global::System.Type t, object specs, object meta, object extmap) {
            System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, global::System.Type, object, object, object, object>> site = global::datascript.pull_parser.__InternalDynamicExpressionInits_16881.sf3;
            return (global::DeftypeBase.datascript.pull_parser.PullPattern16867)site.Target(site, t, specs, meta, extmap);
        }
        /// <summary>
        /// Mirrors assoc with call sites sf4 and sf5; the two methods must stay in step so both
        /// interfaces give the same result.
        /// </summary>
        public override global::clojure.lang.Associative AssocAsAssociative(object key, object val) {
            object identicalFn = const__10.getRawRoot();
            object keyArg = key;
            object isSpecsKey = ((global::clojure.lang.IFn)identicalFn).invoke(const__0, keyArg);
            if (isSpecsKey == null || isSpecsKey is bool && !(bool)isSpecsKey)
                return (global::clojure.lang.Associative)__interop_ctor_16887(typeof(global::datascript.pull_parser.PullPattern), this.specs, this.__meta, (object)((global::clojure.lang.IFn)const__11.getRawRoot()).invoke(this.__extmap, key, val));
            return (global::clojure.lang.Associative)__interop_ctor_16886(typeof(global::datascript.pull_parser.PullPattern), val, this.__meta, this.__extmap);
        }
        public static global::DeftypeBase.datascript.pull_parser.PullPattern16867 __interop_ctor_16886(global::System.Type t, object specs, object meta, object extmap) {
            System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, global::System.Type, object, object, object, object>> site = global::datascript.pull_parser.__InternalDynamicExpressionInits_16881.sf4;
            return (global::DeftypeBase.datascript.pull_parser.PullPattern16867)site.Target(site, t, specs, meta, extmap);
        }
        public static global::DeftypeBase.datascript.pull_parser.PullPattern16867 __interop_ctor_16887(global::System.Type t, object specs, object meta, object extmap) {
            System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, global::System.Type, object, object, object, object>> site = global::datascript.pull_parser.__InternalDynamicExpressionInits_16881.sf5;
            return (global::DeftypeBase.datascript.pull_parser.PullPattern16867)site.Target(site, t, specs, meta, extmap);
        }
        /// <summary>
        /// Repeats count's 1 + extmap formula; count, CountEntries and ItemCount must agree.
        /// </summary>
        public override int CountEntries() {
            return global::clojure.lang.RT.intCast((long)global::clojure.lang.Numbers.add(1L, (long)global::clojure.lang.RT.count(this.__extmap)));
        }
        /// <summary>
        /// Same delegation to imap-cons as cons.
        /// </summary>
        public override global::clojure.lang.IPersistentCollection ConsEntry(object o) {
            return (global::clojure.lang.IPersistentCollection)((global::clojure.lang.IFn)const__8).invoke(this, o);
        }
        public override int ItemCount() {
            return global::clojure.lang.RT.intCast((long)global::clojure.lang.Numbers.add(1L, (long)global::clojure.lang.RT.count(this.__extmap)));
        }
        public override int get_Count() {
            return this.count();
        }
        /// <summary>
        /// IsFixedSize, IsReadOnly and IsSynchronized all report true, matching the mutators below
        /// that throw.
        /// </summary>
        public override bool get_IsFixedSize() {
            return global::clojure.lang.RT.booleanCast((object)true);
        }
        public override bool get_IsReadOnly() {
            return global::clojure.lang.RT.booleanCast((object)true);
        }
        public override bool get_IsSynchronized() {
            return global::clojure.lang.RT.booleanCast((object)true);
        }
        public override object get_Item(object key) {
            return this.valAt(key);
        }
        /// <summary>
        /// In-place writes are refused; changes go through assoc or without, which return new
        /// instances.
        /// </summary>
        public override void set_Item(object key, object val) {
            throw new global::System.NotSupportedException();
        }
        public override void Remove(object key) {
            throw new global::System.NotSupportedException();
        }
        /// <summary>
        /// Keys are collected into a set, which is harmless because map keys are distinct.
        /// </summary>
        public override global::System.Collections.ICollection get_Keys() {
            return (global::System.Collections.ICollection)((global::clojure.lang.IFn)const__2.getRawRoot()).invoke(((global::clojure.lang.IFn)const__4.getRawRoot()).invoke(this));
        }
        /// <summary>
        /// The instance is its own sync root.
        /// </summary>
        public override object get_SyncRoot() {
            return (object)this;
        }
        /// <summary>
        /// Values are also collected into a set, so equal values collapse: with specs 1 and :x 1,
        /// Values holds one element while Count is 2.
        /// </summary>
        public override global::System.Collections.ICollection get_Values() {
            return (global::System.Collections.ICollection)((global::clojure.lang.IFn)const__2.getRawRoot()).invoke(((global::clojure.lang.IFn)const__3.getRawRoot()).invoke(this));
        }
        public override void Add(object key, object val) {
            throw new global::System.NotSupportedException();
        }
        public override void Clear() {
            throw new global::System.NotSupportedException();
        }
        /// <summary>
        /// Delegates to containsKey, so :specs and the extmap keys answer the same way as valAt.
        /// </summary>
        public override bool Contains(object key) {
            return this.containsKey(key);
        }
        /// <summary>
        /// Throws InvalidOperationException rather than the NotSupportedException used by the other
        /// mutators.
        /// </summary>
        public override void CopyTo(global::System.Array array, int index) {
            throw new global::System.InvalidOperationException();
        }
        /// <summary>
        /// Wraps this record as an IDictionary, so enumeration goes through the dictionary members
        /// above.
        /// </summary>
        public override global::System.Collections.IDictionaryEnumerator GetDictionaryEnumerator() {
            return (global::System.Collections.IDictionaryEnumerator)new global::clojure.lang.Runtime.ImmutableDictionaryEnumerator((global::System.Collections.IDictionary)this);
        }
        /// <summary>
        /// Same record enumeration as GetMapEntryEnumerator, built from the [:specs] vector in
        /// const__1.
        /// </summary>
        public override global::System.Collections.IEnumerator GetEnumerator3() {
            return (global::System.Collections.IEnumerator)(global::System.Collections.Generic.IEnumerator<object>)new global::clojure.lang.RecordEnumerable((global::clojure.lang.ILookup)this, (global::clojure.lang.IPersistentVector)const__1, (global::System.Collections.IEnumerator)global::clojure.lang.RT.iter(this.__extmap)).GetEnumerator();
        }
        /// <summary>
        /// Reports no supported arity for any n.
        /// </summary>
        public override bool HasArity(int n) {
            return false;
        }
    }
}
