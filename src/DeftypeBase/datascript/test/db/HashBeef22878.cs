/*
 * Declares the abstract base of a map-like record in the test namespace, with one declared field,
 * x, plus metadata, an extension map and two hash slots. hasheq is abstract here while GetHashCode
 * is built in. The dictionary members are abstract properties that implement IDictionary and
 * ICollection directly rather than through forwarders. Key presence and equality come from valAt
 * and APersistentMap.mapEquals, and a nested thunk reads x straight from a target of a captured
 * class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using clojure.lang;

namespace DeftypeBase.datascript.test.db
{
    /// <summary>
    /// Record base: the fields, and the interface members mapped onto the methods the record overrides.
    /// </summary>
    public abstract partial class HashBeef22878 : IObj, IPersistentMap, Associative, ILookup, IPersistentCollection, IDictionary, IRecord, IHashEq, IKeywordLookup, Counted
    {
        public object x;
        public object __meta;
        public object __extmap;
        public int __hash;
        public int __hasheq;

        /// <summary>
        /// hasheq is left to the subclass, while GetHashCode below computes Murmur3.HashUnordered
        /// over the entries; nothing here ties the two together.
        /// </summary>
        public abstract int hasheq();
        public abstract IPersistentMap meta();
        public abstract IObj withMeta(IPersistentMap meta);
        public abstract object valAt(object k);
        public abstract object valAt(object k, object else__);
        public abstract ILookupThunk getLookupThunk(Keyword k);
        public abstract int count();
        public abstract IPersistentCollection empty();
        public abstract IPersistentMap cons(object o);
        public abstract IMapEntry entryAt(object k);
        public abstract ISeq seq();
        public abstract IPersistentMap assoc(object k, object v);
        public abstract IPersistentMap assocEx(object k, object v);
        public abstract IPersistentMap without(object k);
        public abstract void Remove(object key);
        public abstract void Add(object key, object value);
        public abstract void Clear();
        public abstract bool Contains(object key);
        public abstract void CopyTo(System.Array array, int index);
        public abstract bool HasArity(int arity);
        /// <summary>
        /// These abstract properties carry the IDictionary and ICollection member names, so they
        /// implement those interfaces directly and an override is exactly what dictionary callers
        /// see.
        /// </summary>
        public abstract int Count { get; }
        public abstract bool IsFixedSize { get; }
        public abstract bool IsReadOnly { get; }
        public abstract bool IsSynchronized { get; }
        public abstract object this[object k] { get; set; }
        public abstract System.Collections.ICollection Keys { get; }
        public abstract object SyncRoot { get; }
        public abstract System.Collections.ICollection Values { get; }
        /// <summary>
        /// Passing this as the not-found value makes any stored value, null included, count as
        /// present; only a key for which valAt returns the record itself reads as absent.
        /// </summary>
        public bool containsKey(object k) { return !Util.identical(this, valAt(k, this)); }
        /// <summary>
        /// Requires the exact same runtime type before comparing entries, so equal entries in a
        /// subclass or another map type do not make two objects equiv.
        /// </summary>
        public bool equiv(object o) { return ReferenceEquals(this, o) || (o != null && o.GetType() == GetType() && APersistentMap.mapEquals(this, o)); }
        /// <summary>
        /// Caches the unordered Murmur3 hash in __hash with 0 as the unset marker, so a true hash
        /// of 0 is recomputed on each call; __hasheq is not written here.
        /// </summary>
        public override int GetHashCode() { if (__hash == 0) __hash = Murmur3.HashUnordered(this); return __hash; }

        Associative Associative.assoc(object key, object val) { return assoc(key, val); }
        IPersistentCollection IPersistentCollection.cons(object o) { return cons(o); }
        int IPersistentCollection.count() { return count(); }
        int Counted.count() { return count(); }
        IEnumerator<IMapEntry> IEnumerable<IMapEntry>.GetEnumerator() { return Entries(); }
        /// <summary>
        /// Walks seq() lazily until next() gives null, casting each first() to IMapEntry; a null
        /// seq gives an empty enumeration, and a non-entry element throws InvalidCastException.
        /// </summary>
        IEnumerator<IMapEntry> Entries() { for (ISeq s = seq(); s != null; s = s.next()) yield return (IMapEntry)s.first(); }
        IEnumerator IEnumerable.GetEnumerator() { return Entries(); }
        IDictionaryEnumerator IDictionary.GetEnumerator() { return new clojure.lang.Runtime.ImmutableDictionaryEnumerator(this); }
        /// <summary>
        /// Static slots shared by every instance and given no initial value here.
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
        protected internal static object const__32;
        protected internal static Keyword const__33;

        /// <summary>
        /// Lookup thunk for :x: reads the field of a target of the captured class, otherwise returns itself.
        /// </summary>
        public sealed class XLookupThunk : ILookupThunk, IObj
        {
            readonly IPersistentMap __meta;
            readonly object gclass;
            public XLookupThunk(IPersistentMap __meta, object gclass) { this.__meta = __meta; this.gclass = gclass; }
            /// <summary>
            /// A target whose class is reference-equal to gclass has its x field returned, even if
            /// null; any other target gets the thunk itself back as the miss marker.
            /// </summary>
            public object get(object target) { return Util.classOf(target) == gclass ? ((HashBeef22878)target).x : this; }
            public IPersistentMap meta() { return __meta; }
            /// <summary>
            /// Keeps gclass and swaps only the metadata, returning a new thunk.
            /// </summary>
            public IObj withMeta(IPersistentMap meta) { return new XLookupThunk(meta, gclass); }
        }
    }
}
