// Stand-in for ClojureCLR (clojure.lang.APersistentMap, PersistentArrayMap, PersistentHashMap, PersistentHashSet):
// immutable maps and sets kept as small arrays (copy on write, keys compared with Clojure's equiv), working for real.
using System;
using System.Collections;
using System.Collections.Generic;

namespace clojure.lang
{
    [Serializable]
    public abstract class APersistentMap : AFn, IPersistentMap, IObj, IHashEq, ICollection, MapEquivalence
    {
        public abstract IPersistentMap meta();
        public abstract IObj withMeta(IPersistentMap meta);
        public abstract int count();
        public abstract IPersistentMap assoc(object key, object val);
        public abstract IPersistentMap without(object key);
        public abstract IMapEntry entryAt(object key);
        public abstract IEnumerator<IMapEntry> GetEnumerator();
        public abstract IPersistentCollection empty();
        public bool containsKey(object key) { return entryAt(key) != null; }
        public object valAt(object key) { return valAt(key, null); }
        public object valAt(object key, object notFound) { var e = entryAt(key); return e == null ? notFound : e.val(); }
        public IPersistentMap assocEx(object key, object val) { if (containsKey(key)) throw new InvalidOperationException("Key already present"); return assoc(key, val); }
        Associative Associative.assoc(object key, object val) { return assoc(key, val); }
        public IPersistentMap cons(object o) { return RT.MapCons(this, o); }
        IPersistentCollection IPersistentCollection.cons(object o) { return cons(o); }
        public ISeq seq() { var l = new List<object>(); foreach (var e in this) l.Add(e); return ArraySeq.create(l.ToArray()); }
        public bool equiv(object o) { return mapEquals(this, o); }
        public override bool Equals(object o) { return mapEquals(this, o); }
        public override int GetHashCode() { return hasheq(); }
        public int hasheq() { var l = new List<object>(); foreach (var e in this) l.Add(e); return Murmur3.HashUnordered(l); }
        public override object invoke(object key) { return valAt(key); }
        public override object invoke(object key, object notFound) { return valAt(key, notFound); }
        public override string ToString() { return RT.printString(this); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        public int Count { get { return count(); } }
        public bool IsSynchronized { get { return true; } }
        public object SyncRoot { get { return this; } }
        public void CopyTo(Array array, int index) { foreach (var e in this) array.SetValue(e, index++); }

        /// <summary>Map equality: same count and every entry's value equiv under the other map's lookup.</summary>
        public static bool mapEquals(IPersistentMap m1, object obj)
        {
            if (ReferenceEquals(m1, obj)) return true;
            var m = obj as IPersistentMap;
            if (m == null) return false;
            if (m.count() != m1.count()) return false;
            foreach (var e in m1)
            {
                var other = m.entryAt(e.key());
                if (other == null || !Util.equiv(e.val(), other.val())) return false;
            }
            return true;
        }
    }

    [Serializable]
    public class PersistentArrayMap : APersistentMap
    {
        public static readonly PersistentArrayMap EMPTY = new PersistentArrayMap(null, new object[0]);
        readonly object[] _kvs; readonly IPersistentMap _meta;
        internal PersistentArrayMap(IPersistentMap meta, object[] kvs) { _meta = meta; _kvs = kvs; }
        /// <summary>Builds from alternating keys and values; a later value for an equal key replaces the earlier one.</summary>
        public static PersistentArrayMap createWithCheck(object[] init)
        {
            // Unlike ClojureCLR, whose createWithCheck throws on a duplicate key, this stub keeps
            // the later value: the keys and values :a 1 :a 2 give {:a 2}.
            IPersistentMap m = EMPTY;
            for (int i = 0; i < init.Length; i += 2) m = m.assoc(init[i], init[i + 1]);
            return (PersistentArrayMap)m;
        }
        public static IPersistentMap create(IDictionary other)
        {
            IPersistentMap m = EMPTY;
            foreach (DictionaryEntry e in other) m = m.assoc(e.Key, e.Value);
            return m;
        }
        int IndexOf(object key) { for (int i = 0; i < _kvs.Length; i += 2) if (Util.equiv(_kvs[i], key)) return i; return -1; }
        public override IPersistentMap meta() { return _meta; }
        public override IObj withMeta(IPersistentMap meta) { return new PersistentArrayMap(meta, _kvs); }
        public override int count() { return _kvs.Length / 2; }
        public override IMapEntry entryAt(object key) { int i = IndexOf(key); return i < 0 ? null : MapEntry.create(_kvs[i], _kvs[i + 1]); }
        /// <summary>
        /// A map of any size stays an array map here, and every lookup is a linear scan with equiv.
        /// ClojureCLR's PersistentArrayMap.assoc instead returns a PersistentHashMap once the map
        /// grows past its small-map threshold.
        /// </summary>
        public override IPersistentMap assoc(object key, object val)
        {
            int i = IndexOf(key);
            object[] a;
            if (i >= 0) { if (ReferenceEquals(_kvs[i + 1], val)) return this; a = (object[])_kvs.Clone(); a[i + 1] = val; }
            else { a = new object[_kvs.Length + 2]; _kvs.CopyTo(a, 0); a[_kvs.Length] = key; a[_kvs.Length + 1] = val; }
            return new PersistentArrayMap(_meta, a);
        }
        public override IPersistentMap without(object key)
        {
            int i = IndexOf(key);
            if (i < 0) return this;
            var a = new object[_kvs.Length - 2];
            Array.Copy(_kvs, 0, a, 0, i); Array.Copy(_kvs, i + 2, a, i, _kvs.Length - i - 2);
            return new PersistentArrayMap(_meta, a);
        }
        public override IPersistentCollection empty() { return (IPersistentCollection)EMPTY.withMeta(_meta); }
        public override IEnumerator<IMapEntry> GetEnumerator() { for (int i = 0; i < _kvs.Length; i += 2) yield return MapEntry.create(_kvs[i], _kvs[i + 1]); }
    }

    [Serializable]
    public sealed class PersistentHashSet : AFn, IPersistentSet, IObj, IHashEq, ICollection, IEnumerable<object>
    {
        public static readonly PersistentHashSet EMPTY = new PersistentHashSet(null, new object[0]);
        readonly object[] _items; readonly IPersistentMap _meta;
        PersistentHashSet(IPersistentMap meta, object[] items) { _meta = meta; _items = items; }
        public static PersistentHashSet create(params object[] init) { IPersistentSet s = EMPTY; if (init != null) foreach (var x in init) s = (IPersistentSet)s.cons(x); return (PersistentHashSet)s; }
        public static PersistentHashSet create(IList init) { IPersistentSet s = EMPTY; foreach (var x in init) s = (IPersistentSet)s.cons(x); return (PersistentHashSet)s; }
        public static PersistentHashSet create(ISeq items) { IPersistentSet s = EMPTY; for (; items != null; items = items.next()) s = (IPersistentSet)s.cons(items.first()); return (PersistentHashSet)s; }
        int IndexOf(object key) { for (int i = 0; i < _items.Length; i++) if (Util.equiv(_items[i], key)) return i; return -1; }
        public IPersistentMap meta() { return _meta; }
        public IObj withMeta(IPersistentMap meta) { return new PersistentHashSet(meta, _items); }
        public int count() { return _items.Length; }
        public bool contains(object key) { return IndexOf(key) >= 0; }
        public object get(object key) { int i = IndexOf(key); return i < 0 ? null : _items[i]; }
        public IPersistentSet disjoin(object key)
        {
            int i = IndexOf(key); if (i < 0) return this;
            var a = new object[_items.Length - 1]; Array.Copy(_items, 0, a, 0, i); Array.Copy(_items, i + 1, a, i, _items.Length - i - 1);
            return new PersistentHashSet(_meta, a);
        }
        public IPersistentCollection cons(object o)
        {
            if (contains(o)) return this;
            // Items keep the order they were added in, so enumeration, seq and printing follow the
            // order of cons. ClojureCLR's PersistentHashSet is a hash trie, and its order follows
            // the items' hashes.
            var a = new object[_items.Length + 1]; _items.CopyTo(a, 0); a[_items.Length] = o; return new PersistentHashSet(_meta, a);
        }
        public IPersistentCollection empty() { return (IPersistentCollection)EMPTY.withMeta(_meta); }
        public bool equiv(object o)
        {
            if (o is IPersistentSet s) { if (s.count() != count()) return false; foreach (var x in _items) if (!s.contains(x)) return false; return true; }
            return false;
        }
        public override bool Equals(object o) { return equiv(o); }
        public override int GetHashCode() { return hasheq(); }
        public int hasheq() { return Murmur3.HashUnordered(_items); }
        public ISeq seq() { return ArraySeq.create((object[])_items.Clone()); }
        public override object invoke(object key) { return get(key); }
        public override string ToString() { return RT.printString(this); }
        public IEnumerator<object> GetEnumerator() { return ((IEnumerable<object>)_items).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _items.GetEnumerator(); }
        public int Count { get { return _items.Length; } }
        public bool IsSynchronized { get { return true; } }
        public object SyncRoot { get { return this; } }
        public void CopyTo(Array array, int index) { _items.CopyTo(array, index); }
    }
}
