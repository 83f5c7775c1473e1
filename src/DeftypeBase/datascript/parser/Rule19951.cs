/*
 * Abstract base for a map-like record with name and branches fields, plus metadata and an
 * extra-key map. It is the only base here with constructors. Key presence, equality and cached
 * hashing come from valAt and the entries. Unlike its siblings, it forwards the clashing interface
 * members straight to the public assoc, cons and count, and builds its enumerators from seq(). The
 * IDictionary properties are abstract properties that implement the interface directly. Two nested
 * thunks give keyword call sites a fast path to branches and name.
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
    public abstract partial class Rule19951 : IObj, IPersistentMap, Associative, global::datascript.parser.ITraversable, ILookup, IPersistentCollection, IDictionary, IRecord, IHashEq, IKeywordLookup, Counted
    {
        /// <summary>
        /// Public, writable fields; the cached hashes stay correct only if these are not changed
        /// after the first hash.
        /// </summary>
        public object name;
        public object branches;
        public object __meta;
        public object __extmap;
        public int __hash;
        public int __hasheq;

        /// <summary>
        /// Leaves every field null and both hash caches at 0, so hashes are computed on first use.
        /// </summary>
        public Rule19951() { }
        /// <summary>
        /// Takes precomputed hashes as given; a nonzero value is trusted by hasheq and GetHashCode
        /// and never recomputed, so it must match these fields' entries.
        /// </summary>
        public Rule19951(object name, object branches, object __meta, object __extmap, int __hash, int __hasheq)
        {
            this.name = name;
            this.branches = branches;
            this.__meta = __meta;
            this.__extmap = __extmap;
            this.__hash = __hash;
            this.__hasheq = __hasheq;
        }
        /// <summary>
        /// Passes 0 for both hashes and null for metadata and extra keys, so hashing is deferred to
        /// first use.
        /// </summary>
        public Rule19951(object name, object branches) : this(name, branches, null, null, 0, 0) { }
        /// <summary>
        /// Keeps metadata and extra keys but resets both hash caches to 0, since the extra keys
        /// change what the hash would be.
        /// </summary>
        public Rule19951(object name, object branches, object __meta, object __extmap) : this(name, branches, __meta, __extmap, 0, 0) { }

        public abstract object _collect_vars(object acc);
        public abstract object _collect(object pred,object acc);
        public abstract object _postwalk(object fn);
        public abstract clojure.lang.IPersistentMap meta();
        public abstract clojure.lang.IObj withMeta(clojure.lang.IPersistentMap meta);
        public abstract object valAt(object k);
        public abstract object valAt(object k,object notFound);
        public abstract clojure.lang.ILookupThunk getLookupThunk(clojure.lang.Keyword k);
        public abstract int count();
        public abstract clojure.lang.IPersistentCollection empty();
        public abstract clojure.lang.IPersistentMap cons(object entry);
        public abstract clojure.lang.IMapEntry entryAt(object k);
        public abstract clojure.lang.ISeq seq();
        public abstract clojure.lang.IPersistentMap assoc(object k,object val);
        public abstract clojure.lang.IPersistentMap assocEx(object k,object v);
        public abstract clojure.lang.IPersistentMap without(object k);
        public abstract void Remove(object k);
        public abstract void Add(object k,object v);
        public abstract void Clear();
        public abstract bool Contains(object k);
        public abstract void CopyTo(System.Array array,int i);
        public abstract bool HasArity(int n);
        /// <summary>
        /// Abstract properties that implement ICollection and IDictionary directly, so subclasses
        /// override properties here rather than get_ methods.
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
        /// The record itself is the notFound sentinel: a missing key returns this and gives false,
        /// while a key holding null gives true.
        /// </summary>
        public bool containsKey(object k) { return !Util.identical(this, valAt(k, this)); }
        /// <summary>
        /// Requires the exact runtime type before comparing entries, so records of different
        /// classes are never equal.
        /// </summary>
        public bool equiv(object o) { return ReferenceEquals(this, o) || (o != null && o.GetType() == GetType() && APersistentMap.mapEquals(this, o)); }
        /// <summary>
        /// Both caches come from the same unordered entry hash; a real hash of 0 is just recomputed
        /// on each call.
        /// </summary>
        public int hasheq() { if (__hasheq == 0) __hasheq = Murmur3.HashUnordered(this); return __hasheq; }
        public override int GetHashCode() { if (__hash == 0) __hash = Murmur3.HashUnordered(this); return __hash; }

        /// <summary>
        /// Unlike the sibling bases, these explicit members call the public assoc, cons and count
        /// directly, so one override serves both direct and interface callers.
        /// </summary>
        Associative Associative.assoc(object key, object val) { return assoc(key, val); }
        IPersistentCollection IPersistentCollection.cons(object o) { return cons(o); }
        int IPersistentCollection.count() { return count(); }
        int Counted.count() { return count(); }
        IEnumerator<IMapEntry> IEnumerable<IMapEntry>.GetEnumerator() { return Entries(); }
        /// <summary>
        /// Walks seq() lazily and casts each element to IMapEntry; an empty record has a null seq,
        /// so enumeration yields nothing, and a non-entry element throws InvalidCastException.
        /// </summary>
        IEnumerator<IMapEntry> Entries() { for (ISeq s = seq(); s != null; s = s.next()) yield return (IMapEntry)s.first(); }
        /// <summary>
        /// The non-generic enumerator reuses Entries, so both enumerations see the same entries in
        /// the same order.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() { return Entries(); }
        /// <summary>
        /// Wraps the record in the runtime's read-only dictionary enumerator, which draws on the
        /// record's own entries.
        /// </summary>
        IDictionaryEnumerator IDictionary.GetEnumerator() { return new clojure.lang.Runtime.ImmutableDictionaryEnumerator(this); }

        /// <summary>
        /// Lookup thunk for :branches: reads the field of a target of the captured class, otherwise returns itself.
        /// </summary>
        public sealed class BranchesLookupThunk : ILookupThunk, IObj
        {
            readonly IPersistentMap __meta;
            readonly object gclass;
            public BranchesLookupThunk(IPersistentMap __meta, object gclass) { this.__meta = __meta; this.gclass = gclass; }
            /// <summary>
            /// For a target of exactly the captured class it casts and returns branches; any other
            /// target gets this thunk back, signalling the call site to fall back.
            /// </summary>
            public object get(object target) { return Util.classOf(target) == gclass ? ((Rule19951)target).branches : this; }
            public IPersistentMap meta() { return __meta; }
            public IObj withMeta(IPersistentMap meta) { return new BranchesLookupThunk(meta, gclass); }
        }

        /// <summary>
        /// Lookup thunk for :name: reads the field of a target of the captured class, otherwise returns itself.
        /// </summary>
        public sealed class NameLookupThunk : ILookupThunk, IObj
        {
            readonly IPersistentMap __meta;
            readonly object gclass;
            public NameLookupThunk(IPersistentMap __meta, object gclass) { this.__meta = __meta; this.gclass = gclass; }
            /// <summary>
            /// Returns name on a class match and the thunk itself otherwise, so a caller must
            /// compare the result with the thunk before using it.
            /// </summary>
            public object get(object target) { return Util.classOf(target) == gclass ? ((Rule19951)target).name : this; }
            public IPersistentMap meta() { return __meta; }
            public IObj withMeta(IPersistentMap meta) { return new NameLookupThunk(meta, gclass); }
        }
    }
}
