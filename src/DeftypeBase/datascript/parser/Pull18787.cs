/*
 * Abstract base for a map-like record with source, variable and pattern fields, plus metadata and
 * an extra-key map. Besides traversal it also implements IFindVars. Subclasses supply lookup,
 * association, enumeration and traversal. This base supplies key presence, equality and cached
 * hashing from valAt and the entries. Interface members whose signatures clash are implemented
 * explicitly and forwarded to separately named abstract methods, and the IDictionary properties go
 * through get_/set_ methods. Three nested thunks give keyword call sites a fast path to pattern,
 * source and variable. A block of static constant slots is shared by every instance and subclass.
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
    public abstract partial class Pull18787 : IObj, IPersistentMap, Associative, global::datascript.parser.ITraversable, ILookup, IPersistentCollection, IDictionary, IRecord, IHashEq, IKeywordLookup, Counted, global::datascript.parser.IFindVars
    {
        /// <summary>
        /// Public, writable fields; the cached hashes below stay valid only if these are not
        /// changed after the record is first hashed.
        /// </summary>
        public object source;
        public object variable;
        public object pattern;
        public object __meta;
        public object __extmap;
        /// <summary>
        /// Lazy caches where 0 means not computed yet; a genuine hash of 0 is simply recomputed
        /// each time.
        /// </summary>
        public int __hash;
        public int __hasheq;

        /// <summary>
        /// The one member this base adds beyond its siblings, required by IFindVars; its result is
        /// wholly up to the subclass.
        /// </summary>
        public abstract object _find_vars();
        public abstract object _collect_vars(object acc);
        public abstract object _collect(object pred, object acc);
        public abstract object _postwalk(object f);
        public abstract clojure.lang.IPersistentMap meta();
        public abstract clojure.lang.IObj withMeta(clojure.lang.IPersistentMap meta);
        public abstract object valAt(object key);
        public abstract object valAt(object key ,object notFound);
        public abstract clojure.lang.ILookupThunk getLookupThunk(clojure.lang.Keyword key);
        public abstract int count();
        public abstract clojure.lang.IPersistentCollection empty();
        public abstract clojure.lang.IPersistentMap cons(object entry);
        public abstract clojure.lang.IMapEntry entryAt(object key);
        public abstract clojure.lang.ISeq seq();
        public abstract IEnumerator<clojure.lang.IMapEntry> __n340d4d2c9f7d68221693fc07();
        public abstract clojure.lang.IPersistentMap assoc(object key ,object val);
        public abstract clojure.lang.IPersistentMap assocEx(object key ,object val);
        public abstract clojure.lang.IPersistentMap without(object key);
        public abstract clojure.lang.Associative __n91bdb72e71ba818ea9b6e136(object key ,object val);
        public abstract int __n143e375b54a12c364671503c();
        public abstract clojure.lang.IPersistentCollection __n63652787d44f2f4dfe36c090(object entry);
        public abstract int __n95c1fc031f3a645cd146716e();
        public abstract int get_Count();
        public abstract bool get_IsFixedSize();
        public abstract bool get_IsReadOnly();
        public abstract bool get_IsSynchronized();
        public abstract object get_Item(object key);
        public abstract void set_Item(object key ,object value);
        public abstract void Remove(object key);
        public abstract ICollection get_Keys();
        public abstract object get_SyncRoot();
        public abstract ICollection get_Values();
        public abstract void Add(object key ,object value);
        public abstract void Clear();
        public abstract bool Contains(object key);
        public abstract void CopyTo(System.Array array ,int index);
        public abstract IDictionaryEnumerator __n963379ade8952e488784a616();
        public abstract IEnumerator __n6444e0aa272a36d38da71428();
        public abstract bool HasArity(int arity);
        /// <summary>
        /// The record itself is the notFound sentinel: a missing key makes valAt return this,
        /// giving false, while a key holding null returns null and gives true.
        /// </summary>
        public bool containsKey(object k) { return !Util.identical(this, valAt(k, this)); }
        /// <summary>
        /// Requires the exact same runtime type before mapEquals compares entries, so a subclass
        /// instance never equals a base-typed record even with identical entries.
        /// </summary>
        public bool equiv(object o) { return ReferenceEquals(this, o) || (o != null && o.GetType() == GetType() && APersistentMap.mapEquals(this, o)); }
        /// <summary>
        /// Both hash slots are filled from the same unordered hash of the entries, so hasheq and
        /// GetHashCode return equal values once computed.
        /// </summary>
        public int hasheq() { if (__hasheq == 0) __hasheq = Murmur3.HashUnordered(this); return __hasheq; }
        public override int GetHashCode() { if (__hash == 0) __hash = Murmur3.HashUnordered(this); return __hash; }

        /// <summary>
        /// Explicit because the public assoc returns IPersistentMap with the same parameters;
        /// Associative callers land in __n91bdb72e71ba818ea9b6e136, not assoc.
        /// </summary>
        Associative Associative.assoc(object key, object val) { return __n91bdb72e71ba818ea9b6e136(key, val); }
        IPersistentCollection IPersistentCollection.cons(object o) { return __n63652787d44f2f4dfe36c090(o); }
        int IPersistentCollection.count() { return __n143e375b54a12c364671503c(); }
        /// <summary>
        /// Counted callers go to __n95c1fc031f3a645cd146716e and IPersistentCollection callers to
        /// __n143e375b54a12c364671503c, neither to count(), so all three must agree.
        /// </summary>
        int Counted.count() { return __n95c1fc031f3a645cd146716e(); }
        IEnumerator<IMapEntry> IEnumerable<IMapEntry>.GetEnumerator() { return __n340d4d2c9f7d68221693fc07(); }
        IEnumerator IEnumerable.GetEnumerator() { return __n6444e0aa272a36d38da71428(); }
        IDictionaryEnumerator IDictionary.GetEnumerator() { return __n963379ade8952e488784a616(); }
        /// <summary>
        /// Indexer get and set forward to get_Item and set_Item; the IDictionary properties that
        /// follow use the same get_ pattern.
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
        /// Static slots shared across every instance and subclass, typed as keywords, vars,
        /// functions and plain objects; they are null until something assigns them, and nothing in
        /// this base reads them.
        /// </summary>
        protected internal static Keyword const__0;
        protected internal static Keyword const__1;
        protected internal static Keyword const__2;
        protected internal static AFn const__3;
        protected internal static Var const__4;
        protected internal static Var const__5;
        protected internal static Var const__6;
        protected internal static Var const__7;
        protected internal static object const__8;
        protected internal static Var const__9;
        protected internal static Var const__10;
        protected internal static object const__11;
        protected internal static Var const__12;
        protected internal static Var const__13;
        protected internal static Var const__14;
        protected internal static AFn const__15;
        protected internal static Var const__16;
        protected internal static Var const__17;
        protected internal static Var const__18;
        protected internal static Var const__19;
        protected internal static AFn const__20;
        protected internal static Var const__21;
        protected internal static Var const__22;
        protected internal static Var const__23;
        protected internal static Var const__24;
        protected internal static Var const__25;
        protected internal static Var const__26;
        protected internal static Var const__27;
        protected internal static object const__28;
        protected internal static Var const__29;
        protected internal static Var const__30;
        protected internal static Var const__31;
        protected internal static Var const__32;
        protected internal static object const__33;
        protected internal static Var const__34;
        protected internal static Var const__35;
        protected internal static Var const__36;
        protected internal static Var const__37;
        protected internal static Var const__38;
        /// <summary>
        /// Static Type slot shared by all instances; null until assigned, and not read by any
        /// member in this base.
        /// </summary>
        protected internal static Type __cached_class__0;

        /// <summary>
        /// Lookup thunk for :pattern: reads the field of a target of the captured class, otherwise returns itself.
        /// </summary>
        public sealed class PatternLookupThunk : ILookupThunk, IObj
        {
            readonly IPersistentMap __meta;
            readonly object gclass;
            public PatternLookupThunk(IPersistentMap __meta, object gclass) { this.__meta = __meta; this.gclass = gclass; }
            /// <summary>
            /// A target of the captured class is cast and its pattern field returned; any other
            /// target yields the thunk itself, telling the call site to fall back to a full lookup.
            /// </summary>
            public object get(object target) { return Util.classOf(target) == gclass ? ((Pull18787)target).pattern : this; }
            public IPersistentMap meta() { return __meta; }
            /// <summary>
            /// Copies only the captured class into a fresh thunk with the new metadata; the
            /// original keeps its own.
            /// </summary>
            public IObj withMeta(IPersistentMap meta) { return new PatternLookupThunk(meta, gclass); }
        }

        /// <summary>
        /// Lookup thunk for :source: reads the field of a target of the captured class, otherwise returns itself.
        /// </summary>
        public sealed class SourceLookupThunk : ILookupThunk, IObj
        {
            readonly IPersistentMap __meta;
            readonly object gclass;
            public SourceLookupThunk(IPersistentMap __meta, object gclass) { this.__meta = __meta; this.gclass = gclass; }
            /// <summary>
            /// Same class check as the pattern thunk, but returns source; for a target of another
            /// class, even a subclass, the result is this thunk.
            /// </summary>
            public object get(object target) { return Util.classOf(target) == gclass ? ((Pull18787)target).source : this; }
            public IPersistentMap meta() { return __meta; }
            public IObj withMeta(IPersistentMap meta) { return new SourceLookupThunk(meta, gclass); }
        }

        /// <summary>
        /// Lookup thunk for :variable: reads the field of a target of the captured class, otherwise returns itself.
        /// </summary>
        public sealed class VariableLookupThunk : ILookupThunk, IObj
        {
            readonly IPersistentMap __meta;
            readonly object gclass;
            public VariableLookupThunk(IPersistentMap __meta, object gclass) { this.__meta = __meta; this.gclass = gclass; }
            /// <summary>
            /// Reads variable for a target of exactly the captured class; a null target's class
            /// will not match a non-null captured class, so it also gets the thunk back.
            /// </summary>
            public object get(object target) { return Util.classOf(target) == gclass ? ((Pull18787)target).variable : this; }
            public IPersistentMap meta() { return __meta; }
            public IObj withMeta(IPersistentMap meta) { return new VariableLookupThunk(meta, gclass); }
        }
    }
}
