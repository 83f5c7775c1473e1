/*
 * Declares the abstract base of a map-like record that also takes on the pull parser's
 * spec-component interface. The record has two declared fields, attr and rattr, plus metadata, an
 * extension map and two hash slots. Every map, lookup, equality and hashing operation is left
 * abstract, including containsKey, equiv and hasheq. Interface members that clash by name or
 * return type are implemented explicitly and forward straight to the public abstract method with
 * the same meaning.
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
    public abstract partial class PullReverseAttrName16478 : IObj, IPersistentMap, Associative, ILookup, IPersistentCollection, IDictionary, IRecord, IHashEq, IKeywordLookup, Counted, global::datascript.pull_parser.IPullSpecComponent
    {
        public object attr;
        public object rattr;
        public object __meta;
        public object __extmap;
        public int __hash;
        public int __hasheq;

        public abstract IPersistentMap meta();
        public abstract IObj withMeta(IPersistentMap meta);
        public abstract object valAt(object k);
        public abstract object valAt(object k, object notFound);
        public abstract ILookupThunk getLookupThunk(Keyword k);
        public abstract IPersistentMap assoc(object k, object v);
        public abstract IPersistentMap assocEx(object k, object v);
        public abstract IPersistentMap without(object k);
        public abstract IPersistentMap cons(object e);
        public abstract int count();
        public abstract bool containsKey(object k);
        public abstract IMapEntry entryAt(object k);
        public abstract IPersistentCollection empty();
        public abstract bool equiv(object o);
        public abstract ISeq seq();
        public abstract int hasheq();
        public abstract int get_Count();
        public abstract bool get_IsFixedSize();
        public abstract bool get_IsReadOnly();
        public abstract bool get_IsSynchronized();
        public abstract object get_Item(object k);
        public abstract void set_Item(object k, object v);
        public abstract void Remove(object k);
        public abstract ICollection get_Keys();
        public abstract object get_SyncRoot();
        public abstract ICollection get_Values();
        public abstract void Add(object k, object v);
        public abstract void Clear();
        public abstract bool Contains(object k);
        public abstract void CopyTo(Array array, int i);
        public abstract bool HasArity(int n);

        /// <summary>
        /// Associative.assoc returns Associative rather than IPersistentMap, so it needs its own
        /// explicit implementation even though it simply forwards to assoc.
        /// </summary>
        Associative Associative.assoc(object key, object val) { return assoc(key, val); }
        IPersistentCollection IPersistentCollection.cons(object o) { return cons(o); }
        /// <summary>
        /// IPersistentCollection.count and Counted.count both land on the one abstract count(), so
        /// both interfaces report the same size.
        /// </summary>
        int IPersistentCollection.count() { return count(); }
        int Counted.count() { return count(); }
        IEnumerator<IMapEntry> IEnumerable<IMapEntry>.GetEnumerator() { return Entries(); }
        /// <summary>
        /// Lazily walks seq() with next() until it returns null, casting each first() to IMapEntry.
        /// seq() runs only on the first MoveNext, a null seq yields no entries, and an element that
        /// is not an IMapEntry throws InvalidCastException.
        /// </summary>
        IEnumerator<IMapEntry> Entries() { for (ISeq s = seq(); s != null; s = s.next()) yield return (IMapEntry)s.first(); }
        IEnumerator IEnumerable.GetEnumerator() { return Entries(); }
        /// <summary>
        /// Dictionary enumeration goes to ImmutableDictionaryEnumerator over this record rather
        /// than through Entries.
        /// </summary>
        IDictionaryEnumerator IDictionary.GetEnumerator() { return new clojure.lang.Runtime.ImmutableDictionaryEnumerator(this); }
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
