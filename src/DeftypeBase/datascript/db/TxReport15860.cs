/*
 * An abstract record base with five fields, plus metadata, a map of extra keys and two cached
 * hashes. The map, collection and dictionary members are declared abstract, and each explicit
 * interface member forwards to one of them, so a subclass supplies behavior by overriding them.
 * containsKey, equiv, hasheq and GetHashCode are built here on top of valAt and the record's
 * entries. The nested lookup thunks read one field straight from a record whose class matches the
 * class they captured.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using clojure.lang;

namespace DeftypeBase.datascript.db
{
    /// <summary>
    /// Record base: the fields, and the interface members mapped onto the methods the record overrides.
    /// </summary>
    public abstract partial class TxReport15860 : IObj, IPersistentMap, Associative, ILookup, IPersistentCollection, IDictionary, IRecord, IHashEq, IKeywordLookup, Counted
    {
        /// <summary>
        /// The five record fields, in constructor order; the lookup thunks below read them
        /// directly.
        /// </summary>
        public object db_before;
        public object db_after;
        public object tx_data;
        public object tempids;
        public object tx_meta;
        /// <summary>
        /// Metadata and the map of extra keys; both are null when the record is built with the
        /// five-argument constructor.
        /// </summary>
        public object __meta;
        public object __extmap;
        /// <summary>
        /// Cached hashes, where 0 means not yet computed: hasheq and GetHashCode compute on first
        /// call and store the result. A record whose hash really is 0 is hashed again on every
        /// call.
        /// </summary>
        public int __hash;
        public int __hasheq;

        /// <summary>
        /// Leaves every field null and both hashes 0.
        /// </summary>
        public TxReport15860() { }
        /// <summary>
        /// Stores every value as given, including hashes. A nonzero hash passed here is returned
        /// unchecked later, so it must match the contents.
        /// </summary>
        public TxReport15860(object db_before, object db_after, object tx_data, object tempids, object tx_meta, object __meta, object __extmap, int __hash, int __hasheq)
        {
            this.db_before = db_before;
            this.db_after = db_after;
            this.tx_data = tx_data;
            this.tempids = tempids;
            this.tx_meta = tx_meta;
            this.__meta = __meta;
            this.__extmap = __extmap;
            this.__hash = __hash;
            this.__hasheq = __hasheq;
        }
        /// <summary>
        /// No metadata and no extra keys; the hashes are left to be computed on demand.
        /// </summary>
        public TxReport15860(object db_before, object db_after, object tx_data, object tempids, object tx_meta) : this(db_before, db_after, tx_data, tempids, tx_meta, null, null, 0, 0) { }
        /// <summary>
        /// Keeps the metadata and extra keys, but leaves the hashes at 0 so they are computed on
        /// first use.
        /// </summary>
        public TxReport15860(object db_before, object db_after, object tx_data, object tempids, object tx_meta, object __meta, object __extmap) : this(db_before, db_after, tx_data, tempids, tx_meta, __meta, __extmap, 0, 0) { }

        /// <summary>
        /// Abstract members that each subclass overrides. Several of them, such as
        /// __n91bdb72e71ba818ea9b6e136, are reached only through the explicit interface members
        /// below rather than by their own names.
        /// </summary>
        public abstract IPersistentMap meta();
        public abstract IObj withMeta(IPersistentMap meta);
        public abstract object valAt(object k);
        public abstract object valAt(object k, object notFound);
        public abstract ILookupThunk getLookupThunk(Keyword k);
        public abstract int count();
        public abstract IPersistentCollection empty();
        public abstract IPersistentMap cons(object entry);
        public abstract IMapEntry entryAt(object k);
        public abstract ISeq seq();
        /// <summary>
        /// Handed back by IEnumerable&lt;IMapEntry&gt;.GetEnumerator.
        /// </summary>
        public abstract System.Collections.Generic.IEnumerator<IMapEntry> __n340d4d2c9f7d68221693fc07();
        public abstract IPersistentMap assoc(object k, object val);
        public abstract IPersistentMap assocEx(object k, object v);
        public abstract IPersistentMap without(object k);
        /// <summary>
        /// Reached through Associative.assoc, separately from the public assoc that returns
        /// IPersistentMap.
        /// </summary>
        public abstract Associative __n91bdb72e71ba818ea9b6e136(object key, object val);
        /// <summary>
        /// Reached through IPersistentCollection.count, while __n95c1fc031f3a645cd146716e serves
        /// Counted.count. Both are separate from count() and get_Count, so a subclass must keep all
        /// four in agreement.
        /// </summary>
        public abstract int __n143e375b54a12c364671503c();
        public abstract IPersistentCollection __n63652787d44f2f4dfe36c090(object entry);
        public abstract int __n95c1fc031f3a645cd146716e();
        /// <summary>
        /// The getters behind the IDictionary and ICollection properties mapped further down.
        /// </summary>
        public abstract int get_Count();
        public abstract Boolean get_IsFixedSize();
        public abstract Boolean get_IsReadOnly();
        public abstract Boolean get_IsSynchronized();
        public abstract object get_Item(object k);
        public abstract void set_Item(object k, object val);
        public abstract void Remove(object k);
        public abstract System.Collections.ICollection get_Keys();
        public abstract Object get_SyncRoot();
        public abstract System.Collections.ICollection get_Values();
        public abstract void Add(object k, object v);
        public abstract void Clear();
        public abstract Boolean Contains(object k);
        public abstract void CopyTo(System.Array array, int i);
        /// <summary>
        /// Handed back by IDictionary.GetEnumerator; the next one is handed back by the non-generic
        /// IEnumerable.GetEnumerator.
        /// </summary>
        public abstract System.Collections.IDictionaryEnumerator __n963379ade8952e488784a616();
        public abstract System.Collections.IEnumerator __n6444e0aa272a36d38da71428();
        public abstract Boolean HasArity(int n);
        /// <summary>
        /// Passes the record itself as notFound, and valAt returns that object only when the key is
        /// absent. A key mapped to null therefore still counts as present, because null is not
        /// identical to this.
        /// </summary>
        public bool containsKey(object k) { return !Util.identical(this, valAt(k, this)); }
        /// <summary>
        /// True for the same reference, or for the same runtime type with equal entries by
        /// mapEquals. A plain map with the same entries is not equiv, since the type check fails
        /// before the entries are compared.
        /// </summary>
        public bool equiv(object o) { return ReferenceEquals(this, o) || (o != null && o.GetType() == GetType() && APersistentMap.mapEquals(this, o)); }
        /// <summary>
        /// Both hashes use Murmur3.HashUnordered over the entries, so entry order does not change
        /// them; each is cached in its own field after the first call.
        /// </summary>
        public int hasheq() { if (__hasheq == 0) __hasheq = Murmur3.HashUnordered(this); return __hasheq; }
        public override int GetHashCode() { if (__hash == 0) __hash = Murmur3.HashUnordered(this); return __hash; }

        /// <summary>
        /// Explicit interface members: each forwards to one abstract method, so callers going
        /// through an interface get the subclass's behavior. The IDictionary indexer reads through
        /// get_Item and writes through set_Item.
        /// </summary>
        Associative Associative.assoc(object key, object val) { return __n91bdb72e71ba818ea9b6e136(key, val); }
        IPersistentCollection IPersistentCollection.cons(object o) { return __n63652787d44f2f4dfe36c090(o); }
        int IPersistentCollection.count() { return __n143e375b54a12c364671503c(); }
        int Counted.count() { return __n95c1fc031f3a645cd146716e(); }
        IEnumerator<IMapEntry> IEnumerable<IMapEntry>.GetEnumerator() { return __n340d4d2c9f7d68221693fc07(); }
        IEnumerator IEnumerable.GetEnumerator() { return __n6444e0aa272a36d38da71428(); }
        IDictionaryEnumerator IDictionary.GetEnumerator() { return __n963379ade8952e488784a616(); }
        object IDictionary.this[object key] { get { return get_Item(key); } set { set_Item(key, value); } }
        ICollection IDictionary.Keys { get { return get_Keys(); } }
        ICollection IDictionary.Values { get { return get_Values(); } }
        bool IDictionary.IsReadOnly { get { return get_IsReadOnly(); } }
        bool IDictionary.IsFixedSize { get { return get_IsFixedSize(); } }
        int ICollection.Count { get { return get_Count(); } }
        bool ICollection.IsSynchronized { get { return get_IsSynchronized(); } }
        object ICollection.SyncRoot { get { return get_SyncRoot(); } }
        /// <summary>
        /// Static values shared by all instances; this class neither sets nor reads them.
        /// </summary>
        protected internal static Keyword const__0;
        protected internal static Keyword const__1;
        protected internal static Keyword const__2;
        protected internal static Keyword const__3;
        protected internal static Keyword const__4;
        protected internal static AFn const__5;
        protected internal static Var const__6;
        protected internal static Var const__7;
        protected internal static Var const__8;
        protected internal static Var const__9;
        protected internal static object const__10;
        protected internal static Var const__11;
        protected internal static Var const__12;
        protected internal static object const__13;
        protected internal static Var const__14;
        protected internal static Var const__15;
        protected internal static Var const__16;
        protected internal static AFn const__17;
        protected internal static Var const__18;
        protected internal static Var const__19;
        protected internal static Var const__20;
        protected internal static Var const__21;
        protected internal static AFn const__22;
        protected internal static Var const__23;
        protected internal static Var const__24;
        protected internal static Var const__25;
        protected internal static Var const__26;
        protected internal static Var const__27;
        protected internal static Var const__28;
        protected internal static Var const__29;
        protected internal static object const__30;
        protected internal static Var const__31;
        protected internal static Var const__32;
        protected internal static Var const__33;
        protected internal static Var const__34;
        protected internal static object const__35;

        /// <summary>
        /// Lookup thunk for :db-before: reads the field of a target of the captured class, otherwise returns itself.
        /// </summary>
        public sealed class DbBeforeLookupThunk : ILookupThunk, IObj
        {
            /// <summary>
            /// The metadata and the class this thunk matches targets against; both are fixed at
            /// construction.
            /// </summary>
            readonly IPersistentMap __meta;
            readonly object gclass;
            public DbBeforeLookupThunk(IPersistentMap __meta, object gclass) { this.__meta = __meta; this.gclass = gclass; }
            /// <summary>
            /// On a class match, casts the target and returns db_before. Otherwise it returns the
            /// thunk itself, which tells the caller that this fast path does not apply and the
            /// lookup must go the general way.
            /// </summary>
            public object get(object target) { return Util.classOf(target) == gclass ? ((TxReport15860)target).db_before : this; }
            public IPersistentMap meta() { return __meta; }
            /// <summary>
            /// Returns a new thunk with the same captured class and leaves this one unchanged.
            /// </summary>
            public IObj withMeta(IPersistentMap meta) { return new DbBeforeLookupThunk(meta, gclass); }
        }

        /// <summary>
        /// Lookup thunk for :tx-meta: reads the field of a target of the captured class, otherwise returns itself.
        /// </summary>
        public sealed class TxMetaLookupThunk : ILookupThunk, IObj
        {
            readonly IPersistentMap __meta;
            readonly object gclass;
            public TxMetaLookupThunk(IPersistentMap __meta, object gclass) { this.__meta = __meta; this.gclass = gclass; }
            /// <summary>
            /// Same class check as the db_before thunk, returning tx_meta on a match.
            /// </summary>
            public object get(object target) { return Util.classOf(target) == gclass ? ((TxReport15860)target).tx_meta : this; }
            public IPersistentMap meta() { return __meta; }
            public IObj withMeta(IPersistentMap meta) { return new TxMetaLookupThunk(meta, gclass); }
        }

        /// <summary>
        /// Lookup thunk for :tempids: reads the field of a target of the captured class, otherwise returns itself.
        /// </summary>
        public sealed class TempidsLookupThunk : ILookupThunk, IObj
        {
            readonly IPersistentMap __meta;
            readonly object gclass;
            public TempidsLookupThunk(IPersistentMap __meta, object gclass) { this.__meta = __meta; this.gclass = gclass; }
            /// <summary>
            /// Same class check as the db_before thunk, returning tempids on a match.
            /// </summary>
            public object get(object target) { return Util.classOf(target) == gclass ? ((TxReport15860)target).tempids : this; }
            public IPersistentMap meta() { return __meta; }
            public IObj withMeta(IPersistentMap meta) { return new TempidsLookupThunk(meta, gclass); }
        }

        /// <summary>
        /// Lookup thunk for :db-after: reads the field of a target of the captured class, otherwise returns itself.
        /// </summary>
        public sealed class DbAfterLookupThunk : ILookupThunk, IObj
        {
            readonly IPersistentMap __meta;
            readonly object gclass;
            public DbAfterLookupThunk(IPersistentMap __meta, object gclass) { this.__meta = __meta; this.gclass = gclass; }
            /// <summary>
            /// Same class check as the db_before thunk, returning db_after on a match.
            /// </summary>
            public object get(object target) { return Util.classOf(target) == gclass ? ((TxReport15860)target).db_after : this; }
            public IPersistentMap meta() { return __meta; }
            public IObj withMeta(IPersistentMap meta) { return new DbAfterLookupThunk(meta, gclass); }
        }

        /// <summary>
        /// Lookup thunk for :tx-data: reads the field of a target of the captured class, otherwise returns itself.
        /// </summary>
        public sealed class TxDataLookupThunk : ILookupThunk, IObj
        {
            readonly IPersistentMap __meta;
            readonly object gclass;
            public TxDataLookupThunk(IPersistentMap __meta, object gclass) { this.__meta = __meta; this.gclass = gclass; }
            /// <summary>
            /// Same class check as the db_before thunk, returning tx_data on a match; withMeta
            /// below likewise keeps the captured class.
            /// </summary>
            public object get(object target) { return Util.classOf(target) == gclass ? ((TxReport15860)target).tx_data : this; }
            public IPersistentMap meta() { return __meta; }
            public IObj withMeta(IPersistentMap meta) { return new TxDataLookupThunk(meta, gclass); }
        }
    }
}
