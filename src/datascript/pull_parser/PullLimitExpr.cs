/*
 * Implements an immutable Clojure record that holds a pull expression and its limit, so it works
 * as a persistent map, a read-only .NET dictionary and a record. The keywords :expr and :limit are
 * answered from the two fields. Every other key goes to an extension map, which is null when
 * empty. Updates return new instances, and removing a field key turns the result into a plain map.
 * The unordered hash is computed lazily and cached in the instance; withMeta carries the cache
 * over, while any change to the content resets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using clojure.lang;
using Tuple = clojure.lang.Tuple;

namespace datascript.pull_parser
{
    /// <summary>
    /// Record datascript.pull-parser/PullLimitExpr [expr limit]: a pull expression with a limit on how many
    /// values it takes. It reads as a map with the keys :expr and :limit; any other key lives in the extension map.
    /// </summary>
    [Serializable]
    public class PullLimitExpr : IObj, IPersistentMap, Associative, ILookup, IPersistentCollection, IDictionary, IRecord, IHashEq, IKeywordLookup, Counted, IPullSpecComponent
    {
        public object expr;
        public object limit;
        /// <summary>
        /// Metadata map or null. It is not part of seq, so it affects neither equality nor the
        /// hash, which is why withMeta can keep the cached hashes.
        /// </summary>
        public object __meta;
        /// <summary>
        /// Holds every key other than :expr and :limit, or null when there are none. Both create
        /// and without turn an emptied map into null through seqOrElse.
        /// </summary>
        public object __extmap;
        /// <summary>
        /// Only passed through the constructors and never computed here; GetHashCode uses hasheq
        /// instead.
        /// </summary>
        public int __hash;
        /// <summary>
        /// Lazy cache for hasheq, where 0 means not yet computed.
        /// </summary>
        public int __hasheq;

        /// <summary>
        /// Keywords are interned, so valAt and assoc can find these keys by reference comparison.
        /// </summary>
        static readonly Keyword ExprKey = RT.keyword(null, "expr");
        static readonly Keyword LimitKey = RT.keyword(null, "limit");
        static readonly IPersistentSet FieldKeys = PersistentHashSet.create(new object[] { ExprKey, LimitKey });

        public PullLimitExpr(object expr, object limit, object meta, object extmap, int hash, int hasheq)
        {
            this.expr = expr;
            this.limit = limit;
            __meta = meta;
            __extmap = extmap;
            __hash = hash;
            __hasheq = hasheq;
        }

        public PullLimitExpr(object expr, object limit) : this(expr, limit, null, null, 0, 0) { }

        /// <summary>
        /// Both hash caches start at 0 here, so the next hasheq call recomputes them. assoc and
        /// without use this constructor after changing the content.
        /// </summary>
        public PullLimitExpr(object expr, object limit, object meta, object extmap) : this(expr, limit, meta, extmap, 0, 0) { }

        public static IPersistentVector getBasis() => Tuple.create(Symbol.intern("expr"), Symbol.intern("limit"));

        /// <summary>
        /// Builds the record from a map: :expr and :limit go to their fields, the rest (or null when
        /// nothing is left) to the extension map.
        /// </summary>
        public static PullLimitExpr create(IPersistentMap vals)
        {
            // Example: {:expr e, :limit 10, :x 1} gives expr e, limit 10 and the extension map {:x
            // 1}. A missing :limit leaves that field null.
            object expr = vals.valAt(ExprKey, null);
            object limit = vals.valAt(LimitKey, null);
            vals = vals.without(ExprKey).without(LimitKey);
            return new PullLimitExpr(expr, limit, null, RT.seqOrElse(vals), 0, 0);
        }

        public IPersistentMap meta() => (IPersistentMap)__meta;

        public IObj withMeta(IPersistentMap meta) => new PullLimitExpr(expr, limit, meta, __extmap, __hash, __hasheq);

        public object valAt(object k) => valAt(k, null);

        public object valAt(object k, object notFound)
        {
            // A field key is found even when its value is null. Other keys go to RT.get on the
            // extension map, which yields notFound when that map is null.
            if (k == (object)ExprKey) return expr;
            if (k == (object)LimitKey) return limit;
            return RT.get(__extmap, k, notFound);
        }

        /// <summary>
        /// No thunks: the caller looks every keyword up the ordinary way.
        /// </summary>
        public ILookupThunk getLookupThunk(Keyword k) => null;

        public IPersistentMap assoc(object k, object v)
        {
            // Each branch builds a new record through the four-argument constructor, which drops
            // the cached hashes because the content has changed.
            if (k == (object)ExprKey) return new PullLimitExpr(v, limit, __meta, __extmap);
            if (k == (object)LimitKey) return new PullLimitExpr(expr, v, __meta, __extmap);
            return new PullLimitExpr(expr, limit, __meta, RT.assoc(__extmap, k, v));
        }

        public IPersistentMap assocEx(object k, object v)
        {
            // The fields always count as present, so assocEx on :expr or :limit always throws.
            if (containsKey(k)) throw new Exception("Key already present");
            return assoc(k, v);
        }

        /// <summary>
        /// Removing a field leaves a plain map (with the metadata); removing another key keeps the record.
        /// </summary>
        public IPersistentMap without(object k)
        {
            // Without :expr or :limit the result can no longer be this record. The entries are
            // therefore copied into an array map that keeps the metadata, and then k is removed.
            // Example: dropping :limit from {:expr e, :limit 10, :x 1} gives the plain map {:expr
            // e, :x 1}.
            if (FieldKeys.contains(k))
            {
                IPersistentMap m = (IPersistentMap)PersistentArrayMap.EMPTY.withMeta((IPersistentMap)__meta);
                for (ISeq s = seq(); s != null; s = s.next()) m = m.cons(s.first());
                return m.without(k);
            }
            // For any other key, k is removed from the extension map, which becomes null if
            // emptied. A new record is built even when k was absent.
            return new PullLimitExpr(expr, limit, __meta, RT.seqOrElse(__extmap == null ? null : ((IPersistentMap)__extmap).without(k)));
        }

        public IPersistentMap cons(object e) => (IPersistentMap)RT.var("clojure.core", "imap-cons").invoke(this, e);

        /// <summary>
        /// RT.count of a null extension map is 0, so a bare record counts 2 and one extra key makes
        /// 3.
        /// </summary>
        public int count() => 2 + RT.count(__extmap);

        /// <summary>
        /// The record itself serves as the not-found sentinel, so a field holding null still counts
        /// as present.
        /// </summary>
        public bool containsKey(object k) => !Util.identical(this, valAt(k, this));

        public IMapEntry entryAt(object k)
        {
            object v = valAt(k, this);
            return Util.identical(this, v) ? null : MapEntry.create(k, v);
        }

        public IPersistentCollection empty() => throw new InvalidOperationException("Can't create empty: datascript.pull_parser.PullLimitExpr");

        /// <summary>
        /// equiv also requires the exact same class, while Equals below leaves the comparison to
        /// mapEquals alone.
        /// </summary>
        public bool equiv(object o) => ReferenceEquals(this, o) || (o != null && o.GetType() == GetType() && APersistentMap.mapEquals(this, o));

        public override bool Equals(object o) => APersistentMap.mapEquals(this, o);

        public override int GetHashCode() => hasheq();

        /// <summary>
        /// Entries come in a fixed order, :expr, then :limit, then the extension entries, and
        /// enumeration and hashing follow this sequence.
        /// </summary>
        public ISeq seq()
        {
            ISeq ext = RT.seq(__extmap);
            return new Cons(MapEntry.create(ExprKey, expr), new Cons(MapEntry.create(LimitKey, limit), ext));
        }

        public int hasheq()
        {
            // A hash that really is 0 is recomputed on every call, because 0 also marks an empty
            // cache.
            if (__hasheq == 0) __hasheq = Murmur3.HashUnordered(this);
            return __hasheq;
        }

        public int get_Count() => count();

        public bool get_IsFixedSize() => true;

        public bool get_IsReadOnly() => true;

        public bool get_IsSynchronized() => true;

        public object get_Item(object k) => valAt(k);

        /// <summary>
        /// The dictionary view is read-only: the setter, Add, Remove and Clear all throw
        /// NotSupportedException.
        /// </summary>
        public void set_Item(object k, object v) => throw new NotSupportedException();

        public void Remove(object k) => throw new NotSupportedException();

        public ICollection get_Keys() => (ICollection)RT.var("clojure.core", "set").invoke(RT.var("clojure.core", "keys").invoke(this));

        public object get_SyncRoot() => this;

        /// <summary>
        /// Values are collected into a set, so equal values collapse. With both fields null and no
        /// extension map, one element remains.
        /// </summary>
        public ICollection get_Values() => (ICollection)RT.var("clojure.core", "set").invoke(RT.var("clojure.core", "vals").invoke(this));

        public void Add(object k, object v) => throw new NotSupportedException();

        public void Clear() => throw new NotSupportedException();

        public bool Contains(object k) => containsKey(k);

        public void CopyTo(Array array, int i) => throw new InvalidOperationException();

        public bool HasArity(int n) => false;

        /// <summary>
        /// Explicit interface members route to the public methods above. The typed enumerator walks
        /// seq, so it yields entries in the same order.
        /// </summary>
        Associative Associative.assoc(object key, object val) { return assoc(key, val); }
        IPersistentCollection IPersistentCollection.cons(object o) { return cons(o); }
        IEnumerator<IMapEntry> IEnumerable<IMapEntry>.GetEnumerator() { return Entries(); }
        IEnumerator<IMapEntry> Entries() { for (ISeq s = seq(); s != null; s = s.next()) yield return (IMapEntry)s.first(); }
        IEnumerator IEnumerable.GetEnumerator() { return Entries(); }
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
