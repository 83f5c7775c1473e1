/*
 * Declares the abstract base of a map-like record for a query relation. It has two declared
 * fields, attrs and tuples, plus metadata, an extension map and two hash slots. Its explicit
 * interface members forward collection, enumeration, dictionary and count calls to methods of the
 * class, and the ones declared here are abstract for a subclass to supply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using clojure.lang;

namespace DeftypeBase.datascript.query
{
    /// <summary>
    /// Record base: the fields, and the interface members mapped onto the methods the record overrides.
    /// </summary>
    public abstract partial class Relation20339 : IObj, IPersistentMap, Associative, ILookup, IPersistentCollection, IDictionary, IRecord, IHashEq, IKeywordLookup, Counted
    {
        public object attrs;
        public object tuples;
        public object __meta;
        public object __extmap;
        public int __hash;
        public int __hasheq;

        public abstract IPersistentMap meta();
        public abstract ISeq seq();
        public abstract IEnumerator<IMapEntry> __n340d4d2c9f7d68221693fc07();
        public abstract Associative __n91bdb72e71ba818ea9b6e136(object k, object v);
        public abstract int __n143e375b54a12c364671503c();
        public abstract IPersistentCollection __n63652787d44f2f4dfe36c090(object e);
        public abstract int __n95c1fc031f3a645cd146716e();
        public abstract int get_Count();
        public abstract bool get_IsSynchronized();
        public abstract object get_SyncRoot();
        public abstract void CopyTo(Array array, int i);
        public abstract IEnumerator __n6444e0aa272a36d38da71428();
        public abstract bool HasArity(int n);

        /// <summary>
        /// Associative.assoc returns Associative and IPersistentCollection.cons returns
        /// IPersistentCollection, so each gets an explicit implementation routed to its own
        /// abstract method.
        /// </summary>
        Associative Associative.assoc(object key, object val) { return __n91bdb72e71ba818ea9b6e136(key, val); }
        IPersistentCollection IPersistentCollection.cons(object o) { return __n63652787d44f2f4dfe36c090(o); }
        /// <summary>
        /// The two count() members go to different abstract methods, so the size a caller sees
        /// depends on which interface it calls through unless their overrides agree.
        /// </summary>
        int IPersistentCollection.count() { return __n143e375b54a12c364671503c(); }
        int Counted.count() { return __n95c1fc031f3a645cd146716e(); }
        IEnumerator<IMapEntry> IEnumerable<IMapEntry>.GetEnumerator() { return __n340d4d2c9f7d68221693fc07(); }
        IEnumerator IEnumerable.GetEnumerator() { return __n6444e0aa272a36d38da71428(); }
        object IDictionary.this[object key] { get { return get_Item(key); } set { set_Item(key, value); } }
        ICollection IDictionary.Keys { get { return get_Keys(); } }
        ICollection IDictionary.Values { get { return get_Values(); } }
        bool IDictionary.IsReadOnly { get { return get_IsReadOnly(); } }
        bool IDictionary.IsFixedSize { get { return get_IsFixedSize(); } }
        int ICollection.Count { get { return get_Count(); } }
        bool ICollection.IsSynchronized { get { return get_IsSynchronized(); } }
        object ICollection.SyncRoot { get { return get_SyncRoot(); } }
    }
}
