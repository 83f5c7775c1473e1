/*
 * Abstract record base for a pull-spec component with one attr field, metadata, an extension map
 * and two lazily filled hash caches. It implements containsKey, equiv and both hashes itself on
 * top of the abstract valAt and entry enumeration, and leaves _as_spec and the remaining map and
 * dictionary members to a derived class. Interface members that share a name but differ in return
 * type, or that come from two interfaces, are implemented explicitly and forwarded to abstract
 * methods such as AssocAssociative, GetCount and GetSize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using clojure.lang;

namespace DeftypeBase.datascript.pull_parser
{
    /// <summary>
    /// Record base: the fields, and the interface members mapped onto the methods the record overrides.
    /// </summary>
    public abstract partial class PullAttrName16428 : IObj, IPersistentMap, Associative, ILookup, IPersistentCollection, IDictionary, IRecord, IHashEq, IKeywordLookup, Counted, global::datascript.pull_parser.IPullSpecComponent
    {
        public object attr;
        public object __meta;
        public object __extmap;
        public int __hash;
        public int __hasheq;

        public PullAttrName16428() { }
        /// <summary>
        /// A non-zero __hash or __hasheq is returned without rehashing, so it must equal
        /// Murmur3.HashUnordered of the same entries; 0 defers the computation to the first
        /// request.
        /// </summary>
        public PullAttrName16428(object attr, object __meta, object __extmap, int __hash, int __hasheq)
        {
            this.attr = attr;
            this.__meta = __meta;
            this.__extmap = __extmap;
            this.__hash = __hash;
            this.__hasheq = __hasheq;
        }
        /// <summary>
        /// Builds a record from attr alone with null metadata and extension map.
        /// </summary>
        public PullAttrName16428(object attr) : this(attr, null, null, 0, 0) { }
        public PullAttrName16428(object attr, object __meta, object __extmap) : this(attr, __meta, __extmap, 0, 0) { }

        /// <summary>
        /// Declared by IPullSpecComponent; what it returns is left to the override.
        /// </summary>
        public abstract object _as_spec();
        public abstract IPersistentMap meta();
        public abstract IObj withMeta(IPersistentMap meta);
        public abstract object valAt(object key);
        public abstract object valAt(object key, object notFound);
        public abstract ILookupThunk getLookupThunk(Keyword keyword);
        public abstract int count();
        public abstract IPersistentCollection empty();
        public abstract IPersistentMap cons(object entry);
        public abstract IMapEntry entryAt(object key);
        public abstract ISeq seq();
        public abstract IEnumerator<IMapEntry> GetMapEntryEnumerator();
        public abstract IPersistentMap assoc(object key, object value);
        public abstract IPersistentMap assocEx(object key, object value);
        public abstract IPersistentMap without(object key);
        /// <summary>
        /// AssocAssociative, GetCount, ConsCollection and GetSize back the explicit
        /// Associative.assoc, IPersistentCollection.count, IPersistentCollection.cons and
        /// Counted.count below, separate from the public assoc, count and cons.
        /// </summary>
        public abstract Associative AssocAssociative(object key, object value);
        public abstract int GetCount();
        public abstract IPersistentCollection ConsCollection(object entry);
        public abstract int GetSize();
        public abstract int get_Count();
        public abstract bool get_IsFixedSize();
        public abstract bool get_IsReadOnly();
        public abstract bool get_IsSynchronized();
        public abstract object get_Item(object key);
        public abstract void set_Item(object key, object value);
        public abstract void Remove(object key);
        public abstract ICollection get_Keys();
        public abstract object get_SyncRoot();
        public abstract ICollection get_Values();
        public abstract void Add(object key, object value);
        public abstract void Clear();
        public abstract bool Contains(object key);
        public abstract void CopyTo(Array array, int index);
        public abstract IDictionaryEnumerator GetEnumerator2();
        public abstract IEnumerator GetRecordEnumerator();
        public abstract bool HasArity(int arity);
        /// <summary>
        /// this serves as the notFound sentinel: an absent key makes valAt return this and gives
        /// false, a key holding null gives null and true, as long as valAt returns notFound for
        /// absent keys only.
        /// </summary>
        public bool containsKey(object k) { return !Util.identical(this, valAt(k, this)); }
        /// <summary>
        /// Equal only to itself or to an object of exactly this runtime type whose entries
        /// APersistentMap.mapEquals accepts; a plain map or null is never equiv.
        /// </summary>
        public bool equiv(object o) { return ReferenceEquals(this, o) || (o != null && o.GetType() == GetType() && APersistentMap.mapEquals(this, o)); }
        /// <summary>
        /// Caches an order-independent hash of the entries in __hasheq, treating 0 as unset, so
        /// entries that hash to 0 are rehashed each call; GetHashCode below uses the same function
        /// with its own __hash slot.
        /// </summary>
        public int hasheq() { if (__hasheq == 0) __hasheq = Murmur3.HashUnordered(this); return __hasheq; }
        public override int GetHashCode() { if (__hash == 0) __hash = Murmur3.HashUnordered(this); return __hash; }

        Associative Associative.assoc(object key, object val) { return AssocAssociative(key, val); }
        IPersistentCollection IPersistentCollection.cons(object o) { return ConsCollection(o); }
        /// <summary>
        /// IPersistentCollection.count and Counted.count call GetCount and GetSize respectively,
        /// neither of which is the public count(), so the overrides must agree for the size to look
        /// the same through each interface.
        /// </summary>
        int IPersistentCollection.count() { return GetCount(); }
        int Counted.count() { return GetSize(); }
        /// <summary>
        /// Generic, non-generic and dictionary enumeration reach GetMapEntryEnumerator,
        /// GetRecordEnumerator and GetEnumerator2 respectively, so the three views differ only if
        /// these overrides do.
        /// </summary>
        IEnumerator<IMapEntry> IEnumerable<IMapEntry>.GetEnumerator() { return GetMapEntryEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetRecordEnumerator(); }
        IDictionaryEnumerator IDictionary.GetEnumerator() { return GetEnumerator2(); }
        /// <summary>
        /// The indexer and the Keys, Values, IsReadOnly, IsFixedSize, Count, IsSynchronized and
        /// SyncRoot properties only forward to the matching get_ and set_ methods.
        /// </summary>
        object IDictionary.this[object key] { get { return get_Item(key); } set { set_Item(key, value); } }
        ICollection IDictionary.Keys { get { return get_Keys(); } }
        ICollection IDictionary.Values { get { return get_Values(); } }
        bool IDictionary.IsReadOnly { get { return get_IsReadOnly(); } }
        bool IDictionary.IsFixedSize { get { return get_IsFixedSize(); } }
        int ICollection.Count { get { return get_Count(); } }
        bool ICollection.IsSynchronized { get { return get_IsSynchronized(); } }
        object ICollection.SyncRoot { get { return get_SyncRoot(); } }
        /// <summary>
        /// Static slots shared by all instances and open to derived types and the assembly; only
        /// their declared types are fixed here.
        /// </summary>
        protected internal static Keyword const__0;
        protected internal static AFn const__1;
        protected internal static Var const__2;
        protected internal static Var const__3;
        protected internal static Var const__4;
        protected internal static Var const__5;
        protected internal static object const__6;
        protected internal static Var const__7;
        protected internal static Var const__8;
        protected internal static object const__9;
        protected internal static Var const__10;
        protected internal static Var const__11;
        protected internal static Var const__12;
        protected internal static AFn const__13;
        protected internal static Var const__14;
        protected internal static Var const__15;
        protected internal static Var const__16;
        protected internal static Var const__17;
        protected internal static AFn const__18;
        protected internal static Var const__19;
        protected internal static Var const__20;
        protected internal static Var const__21;
        protected internal static Var const__22;
        protected internal static Var const__23;
        protected internal static Var const__24;
        protected internal static Var const__25;
        protected internal static object const__26;
        protected internal static Var const__27;
        protected internal static Var const__28;
        protected internal static Var const__29;
        protected internal static Var const__30;
        protected internal static object const__31;
    }
}
