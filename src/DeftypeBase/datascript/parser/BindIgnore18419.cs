/*
 * Provides the shared base for a record that declares no fields of its own and is exposed as a
 * persistent map and a dictionary. It stores only metadata, the extra-key map and two hash caches.
 * Subclasses provide lookup, update, traversal and enumeration through the abstract members. This
 * base builds key presence, type-strict equality and lazy hashing on those and routes each
 * explicit interface member to one abstract method. Static slots hold vars and other values shared
 * by all instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using clojure.lang;

namespace DeftypeBase.datascript.parser
{
    /// <summary>
    /// Record base: the fields, and the interface members mapped onto the methods the record overrides.
    /// </summary>
    public abstract partial class BindIgnore18419 : IObj, IPersistentMap, Associative, global::datascript.parser.ITraversable, ILookup, IPersistentCollection, IDictionary, IRecord, IHashEq, IKeywordLookup, Counted
    {
        /// <summary>
        /// With no declared field, these are the only stored data: metadata, the extra-key map, and
        /// the two hash caches below.
        /// </summary>
        public object __meta;
        public object __extmap;
        public int __hash;
        public int __hasheq;

        public BindIgnore18419() { }
        /// <summary>
        /// Takes the hashes as given; a nonzero value is returned by hasheq or GetHashCode without
        /// being recomputed.
        /// </summary>
        public BindIgnore18419(object __meta, object __extmap, int __hash, int __hasheq)
        {
            this.__meta = __meta;
            this.__extmap = __extmap;
            this.__hash = __hash;
            this.__hasheq = __hasheq;
        }
        /// <summary>
        /// Zero hashes make the first hasheq or GetHashCode call compute them from the entries.
        /// </summary>
        public BindIgnore18419(object __meta, object __extmap) : this(__meta, __extmap, 0, 0) { }

        public abstract object _collect_vars(object acc);
        public abstract object _collect(object pred, object acc);
        public abstract object _postwalk(object walkFn);
        public abstract clojure.lang.IPersistentMap meta();
        public abstract clojure.lang.IObj withMeta(clojure.lang.IPersistentMap meta);
        public abstract object valAt(object key);
        public abstract object valAt(object key, object notFound);
        public abstract clojure.lang.ILookupThunk getLookupThunk(clojure.lang.Keyword key);
        public abstract int count();
        public abstract clojure.lang.IPersistentCollection empty();
        public abstract clojure.lang.IPersistentMap cons(object entry);
        public abstract clojure.lang.IMapEntry entryAt(object key);
        public abstract clojure.lang.ISeq seq();
        public abstract global::System.Collections.Generic.IEnumerator<IMapEntry> __n340d4d2c9f7d68221693fc07();
        public abstract clojure.lang.IPersistentMap assoc(object key, object value);
        public abstract clojure.lang.IPersistentMap assocEx(object key, object value);
        public abstract clojure.lang.IPersistentMap without(object key);
        public abstract clojure.lang.Associative __n91bdb72e71ba818ea9b6e136(object key, object value);
        public abstract int __n143e375b54a12c364671503c();
        public abstract clojure.lang.IPersistentCollection __n63652787d44f2f4dfe36c090(object entry);
        public abstract int __n95c1fc031f3a645cd146716e();
        public abstract int get_Count();
        public abstract bool get_IsFixedSize();
        public abstract bool get_IsReadOnly();
        public abstract bool get_IsSynchronized();
        public abstract object get_Item(object key);
        public abstract void set_Item(object key, object value);
        public abstract void Remove(object key);
        public abstract global::System.Collections.ICollection get_Keys();
        public abstract object get_SyncRoot();
        public abstract global::System.Collections.ICollection get_Values();
        public abstract void Add(object key, object value);
        public abstract void Clear();
        public abstract bool Contains(object key);
        public abstract void CopyTo(global::System.Array array, int index);
        public abstract global::System.Collections.IDictionaryEnumerator __n963379ade8952e488784a616();
        public abstract global::System.Collections.IEnumerator __n6444e0aa272a36d38da71428();
        public abstract bool HasArity(int arity);
        /// <summary>
        /// valAt is called with this record as the not-found value and returns it only on a miss,
        /// so a key bound to null still counts as present. Given an extra map of {:k nil},
        /// containsKey(:k) is true and containsKey(:other) is false.
        /// </summary>
        public bool containsKey(object k) { return !Util.identical(this, valAt(k, this)); }
        /// <summary>
        /// Records are equal only when they are the same object, or share the exact runtime type
        /// and have equal entries; a map with the same entries compares unequal.
        /// </summary>
        public bool equiv(object o) { return ReferenceEquals(this, o) || (o != null && o.GetType() == GetType() && APersistentMap.mapEquals(this, o)); }
        /// <summary>
        /// The cache treats 0 as empty. The first call hashes all entries without regard to order
        /// and stores the result; a result of exactly 0 is never kept, so such a record rehashes on
        /// each call.
        /// </summary>
        public int hasheq() { if (__hasheq == 0) __hasheq = Murmur3.HashUnordered(this); return __hasheq; }
        /// <summary>
        /// Replaces object hashing with the same entry-based hash, cached separately in __hash.
        /// </summary>
        public override int GetHashCode() { if (__hash == 0) __hash = Murmur3.HashUnordered(this); return __hash; }

        /// <summary>
        /// C# cannot implement same-named members with different return types implicitly, so these
        /// explicit members forward each interface's version to a distinct abstract method.
        /// </summary>
        Associative Associative.assoc(object key, object val) { return __n91bdb72e71ba818ea9b6e136(key, val); }
        IPersistentCollection IPersistentCollection.cons(object o) { return __n63652787d44f2f4dfe36c090(o); }
        int IPersistentCollection.count() { return __n143e375b54a12c364671503c(); }
        int Counted.count() { return __n95c1fc031f3a645cd146716e(); }
        IEnumerator<IMapEntry> IEnumerable<IMapEntry>.GetEnumerator() { return __n340d4d2c9f7d68221693fc07(); }
        IEnumerator IEnumerable.GetEnumerator() { return __n6444e0aa272a36d38da71428(); }
        IDictionaryEnumerator IDictionary.GetEnumerator() { return __n963379ade8952e488784a616(); }
        /// <summary>
        /// The dictionary indexer and the collection properties delegate to get_/set_ methods,
        /// which subclasses override instead of the interface members.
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
        /// Static Var and object slots shared by every instance and subclass; they hold null until
        /// assigned.
        /// </summary>
        protected internal static Var const__0;
        protected internal static Var const__1;
        protected internal static Var const__2;
        protected internal static Var const__3;
        protected internal static object const__4;
        protected internal static Var const__5;
        protected internal static Var const__6;
        protected internal static object const__7;
        protected internal static Var const__8;
        protected internal static Var const__9;
        protected internal static Var const__10;
        protected internal static Var const__11;
        protected internal static Var const__12;
        protected internal static Var const__13;
        protected internal static Var const__14;
        protected internal static Var const__15;
        protected internal static Var const__16;
        protected internal static Var const__17;
        protected internal static Var const__18;
        protected internal static Var const__19;
        protected internal static Var const__20;
        protected internal static Var const__21;
        protected internal static object const__22;
        protected internal static Var const__23;
        protected internal static Var const__24;
        protected internal static Var const__25;
        protected internal static Var const__26;
        protected internal static object const__27;
        protected internal static Var const__28;
    }
}
