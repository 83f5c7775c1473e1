/*
 * Abstract base for a map-like record whose one declared field is symbol, with metadata and an
 * extra-key map beside it. Subclasses supply lookup, association, enumeration and traversal. This
 * base builds key presence, equality and cached hashing on top of valAt and the entries. Interface
 * members whose signatures clash with public methods are implemented explicitly and forwarded to
 * separately named abstract methods, so a call through Associative, IPersistentCollection, Counted
 * or an enumerable interface reaches a different override than a direct call. SymbolLookupThunk
 * lets keyword call sites read symbol straight from instances of one captured class.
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
    public abstract partial class PlainSymbol18223 : IObj, IPersistentMap, Associative, global::datascript.parser.ITraversable, ILookup, IPersistentCollection, IDictionary, IRecord, IHashEq, IKeywordLookup, Counted
    {
        /// <summary>
        /// Public and writable, so the cached hashes below stay correct only if this field is not
        /// changed after the first hash is taken.
        /// </summary>
        public object symbol;
        public object __meta;
        public object __extmap;
        /// <summary>
        /// Lazy hash caches where 0 means not yet computed; a record whose real hash is 0 is hashed
        /// again on every call, which costs time but never gives a wrong result.
        /// </summary>
        public int __hash;
        public int __hasheq;

        public abstract object _collect_vars(object acc);
        public abstract object _collect(Object pred, object acc);
        public abstract Object _postwalk(Object f);
        public abstract IPersistentMap meta();
        public abstract IObj withMeta(IPersistentMap meta);
        public abstract object valAt(object k);
        public abstract object valAt(object k, object notfound);
        public abstract ILookupThunk getLookupThunk(Keyword k);
        public abstract int count();
        public abstract IPersistentCollection empty();
        public abstract IPersistentMap cons(object entry);
        public abstract IMapEntry entryAt(object k);
        public abstract ISeq seq();
        public abstract IEnumerator<IMapEntry> __n340d4d2c9f7d68221693fc07();
        public abstract IPersistentMap assoc(object k, object v);
        public abstract IPersistentMap assocEx(object k, object v);
        public abstract IPersistentMap without(object k);
        public abstract Associative __n91bdb72e71ba818ea9b6e136(object k, object v);
        public abstract int __n143e375b54a12c364671503c();
        public abstract IPersistentCollection __n63652787d44f2f4dfe36c090(object entry);
        public abstract int __n95c1fc031f3a645cd146716e();
        public abstract void Remove(object key);
        public abstract void Add(object key, object val);
        public abstract void Clear();
        public abstract bool Contains(object k);
        public abstract void CopyTo(Array array, int i);
        public abstract IDictionaryEnumerator __n963379ade8952e488784a616();
        public abstract IEnumerator __n6444e0aa272a36d38da71428();
        public abstract bool HasArity(int n);
        public abstract int Count { get; }
        public abstract bool IsFixedSize { get; }
        public abstract bool IsReadOnly { get; }
        public abstract bool IsSynchronized { get; }
        public abstract object this[object key] { get; set; }
        public abstract ICollection Keys { get; }
        public abstract object SyncRoot { get; }
        public abstract ICollection Values { get; }
        /// <summary>
        /// Passes the record itself as the notFound sentinel, since no stored value can be this
        /// instance; a key mapped to null returns null, which is not identical to this, so the
        /// result is true, while a missing key returns this and gives false.
        /// </summary>
        public bool containsKey(object k) { return !Util.identical(this, valAt(k, this)); }
        /// <summary>
        /// Records of different runtime types never compare equal, even with the same entries,
        /// because GetType must match exactly; only then does mapEquals compare the entries.
        /// </summary>
        public bool equiv(object o) { return ReferenceEquals(this, o) || (o != null && o.GetType() == GetType() && APersistentMap.mapEquals(this, o)); }
        /// <summary>
        /// Both caches are filled by HashUnordered over the same entries, so hasheq and GetHashCode
        /// agree; entry order does not affect the result.
        /// </summary>
        public int hasheq() { if (__hasheq == 0) __hasheq = Murmur3.HashUnordered(this); return __hasheq; }
        public override int GetHashCode() { if (__hash == 0) __hash = Murmur3.HashUnordered(this); return __hash; }

        /// <summary>
        /// Explicit because the public assoc has the same parameters but returns IPersistentMap, so
        /// calls typed as Associative reach __n91bdb72e71ba818ea9b6e136 instead of assoc.
        /// </summary>
        Associative Associative.assoc(object key, object val) { return __n91bdb72e71ba818ea9b6e136(key, val); }
        IPersistentCollection IPersistentCollection.cons(object o) { return __n63652787d44f2f4dfe36c090(o); }
        /// <summary>
        /// Counted and IPersistentCollection callers are routed to separate abstract methods
        /// instead of count(), so subclasses must return the same number from all three for counts
        /// to agree.
        /// </summary>
        int IPersistentCollection.count() { return __n143e375b54a12c364671503c(); }
        int Counted.count() { return __n95c1fc031f3a645cd146716e(); }
        IEnumerator<IMapEntry> IEnumerable<IMapEntry>.GetEnumerator() { return __n340d4d2c9f7d68221693fc07(); }
        IEnumerator IEnumerable.GetEnumerator() { return __n6444e0aa272a36d38da71428(); }
        IDictionaryEnumerator IDictionary.GetEnumerator() { return __n963379ade8952e488784a616(); }

        /// <summary>
        /// Lookup thunk for :symbol: reads the field of a target of the captured class, otherwise returns itself.
        /// </summary>
        public sealed class SymbolLookupThunk : ILookupThunk, IObj
        {
            readonly IPersistentMap __meta;
            readonly object gclass;
            public SymbolLookupThunk(IPersistentMap __meta, object gclass) { this.__meta = __meta; this.gclass = gclass; }
            /// <summary>
            /// On a class match it casts and reads symbol directly; any other target returns the
            /// thunk itself, which tells the keyword call site that this fast path does not apply
            /// and a fallback lookup is needed.
            /// </summary>
            public object get(object target) { return Util.classOf(target) == gclass ? ((PlainSymbol18223)target).symbol : this; }
            public IPersistentMap meta() { return __meta; }
            /// <summary>
            /// Returns a new thunk with the same captured class, leaving this one unchanged.
            /// </summary>
            public IObj withMeta(IPersistentMap meta) { return new SymbolLookupThunk(meta, gclass); }
        }
    }
}
