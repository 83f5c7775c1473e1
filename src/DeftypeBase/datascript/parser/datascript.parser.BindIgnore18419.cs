/*
 * Defines record-style immutable maps for the query parser: the abstract BindScalar18465 holds a
 * variable plus metadata, an extension map and two hash caches, and BindIgnore is a record with no
 * fixed fields, so all its entries live in __extmap. Lookups, counts, sequences and enumeration
 * read __extmap directly. Operations that change the map (assoc, without, withMeta) return a new
 * instance made through __interop_ctor_* helpers, each calling a cached call site with the type
 * and the new state. Traversal leaves accumulators untouched. The IDictionary members that would
 * mutate throw.
 */
namespace DeftypeBase.datascript.parser {
    using clojure.lang;
    
    
    public abstract partial class BindScalar18465 : clojure.lang.IObj, clojure.lang.IPersistentMap, clojure.lang.Associative, global::datascript.parser.ITraversable, clojure.lang.ILookup, clojure.lang.IPersistentCollection, global::System.Collections.IDictionary, clojure.lang.IRecord, clojure.lang.IHashEq, clojure.lang.IKeywordLookup, clojure.lang.Counted {
        public BindScalar18465() {
        }
        
        /// <summary>
        /// Main constructor the others chain to; it only stores the values. hash and hasheq are
        /// cached hash values, and the shorter overloads pass 0 for them.
        /// </summary>
        public BindScalar18465(object variable, object meta, object extmap, int hash, int hasheq) {
            this.variable = variable;
            this.__meta = meta;
            this.__extmap = extmap;
            this.__hash = hash;
            this.__hasheq = hasheq;
        }
        
        /// <summary>
        /// Builds a scalar binding with no metadata, no extra entries and both hash caches set to
        /// 0.
        /// </summary>
        public BindScalar18465(object variable) : 
                this(variable, ((object)(null)), ((object)(null)), 0, 0) {
        }
        
        public BindScalar18465(object variable, object meta, object extmap) : 
                this(variable, meta, extmap, 0, 0) {
        }
    }
}
namespace datascript.parser {
    using clojure.lang;
    
    
    [global::System.Serializable()]
    public partial class BindIgnore : global::DeftypeBase.datascript.parser.BindIgnore18419, clojure.lang.IObj, clojure.lang.IPersistentMap, clojure.lang.Associative, datascript.parser.ITraversable, clojure.lang.ILookup, clojure.lang.IPersistentCollection, clojure.lang.IRecord, clojure.lang.IHashEq, clojure.lang.IKeywordLookup, clojure.lang.Counted {
        
        /// <summary>
        /// Looks up each clojure.core var once per type. Methods read getRawRoot at call time, so
        /// they use the var's current root.
        /// </summary>
        static BindIgnore() {
            const__0 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "set")));
            const__1 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "vals")));
            const__2 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "keys")));
            const__3 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "+")));
            const__4 = ((int)(0));
            const__5 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "count")));
            const__6 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "imap-cons")));
            const__7 = ((int)(0));
            const__8 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "identical?")));
            const__9 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "assoc")));
            const__10 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "contains?")));
            const__11 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "dissoc")));
            const__12 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "with-meta")));
            const__13 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "into")));
            const__14 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "not-empty")));
            const__15 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "seq")));
            const__16 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "concat")));
            const__17 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "not")));
            const__18 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "boolean")));
            const__19 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "class")));
            const__20 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "=")));
            const__21 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "str")));
            const__22 = ((int)(0));
            const__23 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "get")));
            const__24 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "zero?")));
            const__25 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "int")));
            const__26 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "bit-xor")));
            const__27 = ((int)(2027676961));
            const__28 = ((clojure.lang.Var)(clojure.lang.RT.var("clojure.core", "meta")));
        }
        
        public BindIgnore(object meta, object extmap, int hash, int hasheq) : 
                base(meta, extmap, hash, hasheq) {
        }
        
        public BindIgnore() : 
                this(((object)(null)), ((object)(null)), 0, 0) {
        }
        
        public BindIgnore(object meta, object extmap) : 
                this(meta, extmap, 0, 0) {
        }
        
        public static clojure.lang.IPersistentVector getBasis() {
            return clojure.lang.Tuple.create();
        }
        
        /// <summary>
        /// RT.seqOrElse gives null for an empty map and the map itself otherwise, so create({})
        /// yields a record whose __extmap is null. Metadata always starts as null.
        /// </summary>
        public static datascript.parser.BindIgnore create(clojure.lang.IPersistentMap map) {
            object extmap =
                RT.seqOrElse(map);
            return new datascript.parser.BindIgnore(null, extmap, 0, 0);
        }
        
        /// <summary>
        /// Collecting variables adds nothing: an ignored binding names no variable, so acc comes
        /// back unchanged.
        /// </summary>
        public override object _collect_vars(object acc) {
            return acc;
        }
        
        /// <summary>
        /// Nothing here can match pred, so acc is returned as is.
        /// </summary>
        public override object _collect(object pred, object acc) {
            return acc;
        }
        
        /// <summary>
        /// Makes a new instance from the type alone and gives it this record's metadata, but only
        /// when that metadata is non-nil.
        /// </summary>
        public override object _postwalk(object walkFn) {
            object copy =
                datascript.parser.BindIgnore.__interop_ctor_18428(typeof(datascript.parser.BindIgnore));
            object meta =
                ((IFn)(const__28.getRawRoot())).invoke(((object)(this)));
            if (RT.booleanCast(meta)) {
                return ((IFn)(const__12.getRawRoot())).invoke(copy, meta);
            }
            else {
                return copy;
            }
        }
        
        /// <summary>
        /// Takes cached call site sf0 from the shared holder and calls its Target with the type.
        /// The result is cast to the base type. The other __interop_ctor_* helpers work the same
        /// way but use their own site and extra arguments.
        /// </summary>
        public static DeftypeBase.datascript.parser.BindIgnore18419 __interop_ctor_18428(global::System.Type type) {
            var site = global::DeftypeBase.datascript.parser.__InternalDynamicExpressionInits_18427.sf0;
            return ((global::DeftypeBase.datascript.parser.BindIgnore18419)(site.Target(site, type)));
        }
        
        /// <summary>
        /// Compares entries the way a persistent map does, through APersistentMap.mapEquals, not by
        /// reference.
        /// </summary>
        public override bool Equals(object other) {
            return clojure.lang.APersistentMap.mapEquals(this, other);
        }
        
        public override clojure.lang.IPersistentMap meta() {
            return ((clojure.lang.IPersistentMap)(this.__meta));
        }
        
        /// <summary>
        /// Only the metadata changes, so the current __extmap and both hash caches are passed on
        /// unchanged.
        /// </summary>
        public override clojure.lang.IObj withMeta(clojure.lang.IPersistentMap meta) {
            return ((clojure.lang.IObj)(datascript.parser.BindIgnore.__interop_ctor_18429(typeof(datascript.parser.BindIgnore), meta, this.__extmap, this.__hash, this.__hasheq)));
        }
        
        public static DeftypeBase.datascript.parser.BindIgnore18419 __interop_ctor_18429(global::System.Type type, object meta, object extmap, int hash, int hasheq) {
            var site = global::DeftypeBase.datascript.parser.__InternalDynamicExpressionInits_18427.sf1;
            return ((global::DeftypeBase.datascript.parser.BindIgnore18419)(site.Target(site, type, meta, extmap, hash, hasheq)));
        }
        
        public override object valAt(object key) {
            return this.valAt(key, ((object)(null)));
        }
        
        /// <summary>
        /// All keys resolve through __extmap. With a null __extmap, RT.get returns notFound.
        /// </summary>
        public override object valAt(object key, object notFound) {
            return RT.get(this.__extmap, key, notFound);
        }
        
        /// <summary>
        /// Returns null for every keyword, so this record offers no fast lookup thunk.
        /// </summary>
        public override clojure.lang.ILookupThunk getLookupThunk(clojure.lang.Keyword key) {
            ((IFn)(const__19.getRawRoot())).invoke(((object)(this)));
            return null;
        }
        
        /// <summary>
        /// Adds 0 declared fields to the __extmap count. For example, an __extmap of {:a 1 :b 2}
        /// gives 2, and a null __extmap gives 0.
        /// </summary>
        public override int count() {
            return RT.intCast(Numbers.add(0L, RT.count(this.__extmap)));
        }
        
        /// <summary>
        /// A record cannot be emptied into its own type, so this always throws and names the type
        /// in the message.
        /// </summary>
        public override clojure.lang.IPersistentCollection empty() {
            throw new global::System.InvalidOperationException(((string)(((IFn)(const__21.getRawRoot())).invoke("Can\'t create empty: ", "datascript.parser.BindIgnore"))));
        }
        
        public override clojure.lang.IPersistentMap cons(object entry) {
            return ((clojure.lang.IPersistentMap)(((IFn)(const__6)).invoke(this, entry)));
        }
        
        /// <summary>
        /// Passes this as the notFound sentinel, so a key mapped to nil still gives an entry. For
        /// example, with {:k nil}, valAt returns nil, which is not identical to this, so the result
        /// is [:k nil]. A missing key returns this, so the result is null.
        /// </summary>
        public override clojure.lang.IMapEntry entryAt(object key) {
            object value =
                this.valAt(key, this);
            if (Util.identical(((object)(this)), value)) {
                return ((clojure.lang.IMapEntry)(null));
            }
            else {
                return ((clojure.lang.IMapEntry)(clojure.lang.MapEntry.create(key, value)));
            }
        }
        
        /// <summary>
        /// Joins an empty field vector with __extmap and then calls seq, so a record with no
        /// entries gives nil, not an empty sequence.
        /// </summary>
        public override clojure.lang.ISeq seq() {
            return ((clojure.lang.ISeq)(((IFn)(const__15.getRawRoot())).invoke(((IFn)(const__16.getRawRoot())).invoke(clojure.lang.PersistentVector.EMPTY, this.__extmap))));
        }
        
        /// <summary>
        /// Enumerates entries with an empty field-key vector, so only the __extmap entries are
        /// produced, in __extmap's order.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerator<IMapEntry> __n340d4d2c9f7d68221693fc07() {
            return ((global::System.Collections.Generic.IEnumerator<IMapEntry>)(((global::System.Collections.Generic.IEnumerator<object>)(new clojure.lang.RecordEnumerable(((clojure.lang.ILookup)(this)), ((clojure.lang.IPersistentVector)(clojure.lang.PersistentVector.EMPTY)), ((global::System.Collections.IEnumerator)(RT.iter(this.__extmap))))).GetEnumerator())));
        }
        
        /// <summary>
        /// Returns a new record holding this metadata and __extmap with key set to value. The hash
        /// caches are not passed along.
        /// </summary>
        public override clojure.lang.IPersistentMap assoc(object key, object value) {
            return ((clojure.lang.IPersistentMap)(datascript.parser.BindIgnore.__interop_ctor_18430(typeof(datascript.parser.BindIgnore), this.__meta, ((IFn)(const__9.getRawRoot())).invoke(this.__extmap, key, value))));
        }
        
        public static DeftypeBase.datascript.parser.BindIgnore18419 __interop_ctor_18430(global::System.Type type, object meta, object extmap) {
            var site = global::DeftypeBase.datascript.parser.__InternalDynamicExpressionInits_18427.sf2;
            return ((global::DeftypeBase.datascript.parser.BindIgnore18419)(site.Target(site, type, meta, extmap)));
        }
        
        /// <summary>
        /// Fails when the key already exists. Otherwise it behaves like assoc.
        /// </summary>
        public override clojure.lang.IPersistentMap assocEx(object key, object value) {
            if (this.containsKey(key)) {
                throw new global::System.Exception("Key already present");
            }
            else {
                return this.assoc(key, value);
            }
        }
        
        /// <summary>
        /// Checks the key against the set of declared fields. That set is empty, so contains? is
        /// false for any key and removal goes through the else branch.
        /// </summary>
        public override clojure.lang.IPersistentMap without(object key) {
            object isField =
                ((IFn)(const__10.getRawRoot())).invoke(clojure.lang.PersistentHashSet.EMPTY, key);
            if (RT.booleanCast(isField)) {
                object asMap =
                    ((IFn)(const__13.getRawRoot())).invoke(((object)(clojure.lang.PersistentArrayMap.EMPTY)), this);
                object withMeta =
                    ((IFn)(const__12.getRawRoot())).invoke(asMap, this.__meta);
                return ((IPersistentMap)(((IFn)(const__11.getRawRoot())).invoke(withMeta, key)));
            }
            else {
                // not-empty turns an __extmap emptied by dissoc into nil. Removing the last key
                // therefore leaves the same null __extmap that create gives for an empty map.
                object extmap =
                    ((IFn)(const__14.getRawRoot())).invoke(((IFn)(const__11.getRawRoot())).invoke(this.__extmap, key));
                return ((clojure.lang.IPersistentMap)(datascript.parser.BindIgnore.__interop_ctor_18431(typeof(datascript.parser.BindIgnore), this.__meta, extmap)));
            }
        }
        
        public static DeftypeBase.datascript.parser.BindIgnore18419 __interop_ctor_18431(global::System.Type type, object meta, object extmap) {
            var site = global::DeftypeBase.datascript.parser.__InternalDynamicExpressionInits_18427.sf3;
            return ((global::DeftypeBase.datascript.parser.BindIgnore18419)(site.Target(site, type, meta, extmap)));
        }
        
        /// <summary>
        /// Has the same body as assoc: it returns a new record with this metadata and the updated
        /// __extmap, typed as Associative.
        /// </summary>
        public override clojure.lang.Associative __n91bdb72e71ba818ea9b6e136(object key, object value) {
            return ((clojure.lang.Associative)(datascript.parser.BindIgnore.__interop_ctor_18432(typeof(datascript.parser.BindIgnore), this.__meta, ((IFn)(const__9.getRawRoot())).invoke(this.__extmap, key, value))));
        }
        
        public static DeftypeBase.datascript.parser.BindIgnore18419 __interop_ctor_18432(global::System.Type type, object meta, object extmap) {
            var site = global::DeftypeBase.datascript.parser.__InternalDynamicExpressionInits_18427.sf4;
            return ((global::DeftypeBase.datascript.parser.BindIgnore18419)(site.Target(site, type, meta, extmap)));
        }
        
        /// <summary>
        /// Uses the same count as count(): 0 fields plus the entries in __extmap.
        /// </summary>
        public override int __n143e375b54a12c364671503c() {
            return RT.intCast(Numbers.add(0L, RT.count(this.__extmap)));
        }
        
        /// <summary>
        /// Has the same body as cons: it adds the entry through imap-cons, which may return a new
        /// map rather than changing this one.
        /// </summary>
        public override clojure.lang.IPersistentCollection __n63652787d44f2f4dfe36c090(object entry) {
            return ((clojure.lang.IPersistentCollection)(((IFn)(const__6)).invoke(this, entry)));
        }
        
        public override int __n95c1fc031f3a645cd146716e() {
            return RT.intCast(Numbers.add(0L, RT.count(this.__extmap)));
        }
        
        public override int get_Count() {
            return this.count();
        }
        
        /// <summary>
        /// Reports a fixed size, a read-only map and synchronized access, so IDictionary callers
        /// never try to change it in place.
        /// </summary>
        public override bool get_IsFixedSize() {
            return RT.booleanCast(((object)(true)));
        }
        
        public override bool get_IsReadOnly() {
            return RT.booleanCast(((object)(true)));
        }
        
        public override bool get_IsSynchronized() {
            return RT.booleanCast(((object)(true)));
        }
        
        public override object get_Item(object key) {
            return this.valAt(key);
        }
        
        /// <summary>
        /// The indexer setter, Remove, Add and Clear all throw, because changes must go through
        /// assoc or without, which return new maps.
        /// </summary>
        public override void set_Item(object key, object value) {
            throw new global::System.NotSupportedException();
        }
        
        public override void Remove(object key) {
            throw new global::System.NotSupportedException();
        }
        
        /// <summary>
        /// Returns the keys as a set built from keys, so a record with no entries gives an empty
        /// set.
        /// </summary>
        public override global::System.Collections.ICollection get_Keys() {
            return ((global::System.Collections.ICollection)(((IFn)(const__0.getRawRoot())).invoke(((IFn)(const__2.getRawRoot())).invoke(this))));
        }
        
        public override object get_SyncRoot() {
            return this;
        }
        
        /// <summary>
        /// Values also come back as a set, so equal values merge. For example, {:a 1 :b 1} gives
        /// #{1}, with one element where the map has two entries.
        /// </summary>
        public override global::System.Collections.ICollection get_Values() {
            return ((global::System.Collections.ICollection)(((IFn)(const__0.getRawRoot())).invoke(((IFn)(const__1.getRawRoot())).invoke(this))));
        }
        
        public override void Add(object key, object value) {
            throw new global::System.NotSupportedException();
        }
        
        public override void Clear() {
            throw new global::System.NotSupportedException();
        }
        
        public override bool Contains(object key) {
            return this.containsKey(key);
        }
        
        /// <summary>
        /// Copying into an array is not supported and always throws.
        /// </summary>
        public override void CopyTo(global::System.Array array, int index) {
            throw new global::System.InvalidOperationException();
        }
        
        /// <summary>
        /// Wraps this record as an IDictionary in an immutable dictionary enumerator.
        /// </summary>
        public override global::System.Collections.IDictionaryEnumerator __n963379ade8952e488784a616() {
            return ((global::System.Collections.IDictionaryEnumerator)(new clojure.lang.Runtime.ImmutableDictionaryEnumerator(((global::System.Collections.IDictionary)(this)))));
        }
        
        /// <summary>
        /// Uses the same record enumeration as the generic enumerator above, exposed as a
        /// non-generic IEnumerator.
        /// </summary>
        public override global::System.Collections.IEnumerator __n6444e0aa272a36d38da71428() {
            return ((global::System.Collections.IEnumerator)(((global::System.Collections.Generic.IEnumerator<object>)(new clojure.lang.RecordEnumerable(((clojure.lang.ILookup)(this)), ((clojure.lang.IPersistentVector)(clojure.lang.PersistentVector.EMPTY)), ((global::System.Collections.IEnumerator)(RT.iter(this.__extmap))))).GetEnumerator())));
        }
        
        /// <summary>
        /// Returns false for every arity.
        /// </summary>
        public override bool HasArity(int arity) {
            return false;
        }
    }
}
