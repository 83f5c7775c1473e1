// Stand-in for ClojureCLR (clojure.lang.PersistentVector, Tuple, MapEntry): immutable vectors (copy on write)
// that work for real.
using System;
using System.Collections;
using System.Collections.Generic;

namespace clojure.lang
{
    [Serializable]
    public class PersistentVector : AFn, IObj, IPersistentVector, IHashEq, IList, IEnumerable<object>
    {
        public static readonly PersistentVector EMPTY = new PersistentVector(null, new object[0]);
        protected readonly object[] _items; readonly IPersistentMap _meta;
        protected PersistentVector(IPersistentMap meta, object[] items) { _meta = meta; _items = items; }
        public static PersistentVector create(params object[] items) { return new PersistentVector(null, (object[])items.Clone()); }
        public static PersistentVector create(IEnumerable items) { var l = new List<object>(); if (items != null) foreach (var x in items) l.Add(x); return new PersistentVector(null, l.ToArray()); }
        public IPersistentMap meta() { return _meta; }
        public virtual IObj withMeta(IPersistentMap meta) { return new PersistentVector(meta, _items); }
        public int count() { return _items.Length; }
        public int length() { return _items.Length; }
        public object nth(int i) { return _items[i]; }
        public object nth(int i, object notFound) { return i >= 0 && i < _items.Length ? _items[i] : notFound; }
        public IPersistentVector assocN(int i, object val)
        {
            if (i == _items.Length) return cons(val);
            var a = (object[])_items.Clone(); a[i] = val; return new PersistentVector(_meta, a);
        }
        public IPersistentVector cons(object o) { var a = new object[_items.Length + 1]; _items.CopyTo(a, 0); a[_items.Length] = o; return new PersistentVector(_meta, a); }
        IPersistentCollection IPersistentCollection.cons(object o) { return cons(o); }
        public IPersistentCollection empty() { return (IPersistentCollection)EMPTY.withMeta(_meta); }
        public bool equiv(object o) { return RT.SeqEquiv(this, o); }
        /// <summary>
        /// Equals and GetHashCode reuse equiv and the Murmur3 ordered hash here. In ClojureCLR,
        /// Equals compares elements with Equals, and GetHashCode is a separate 31-based hash built
        /// on Util.hash.
        /// </summary>
        public override bool Equals(object o) { return equiv(o); }
        public override int GetHashCode() { return hasheq(); }
        public int hasheq() { return Murmur3.HashOrdered(_items); }
        public ISeq seq() { return ArraySeq.create(_items); }
        public object peek() { return _items.Length == 0 ? null : _items[_items.Length - 1]; }
        /// <summary>
        /// On an empty vector this fails with an OverflowException from the negative array size,
        /// whereas ClojureCLR throws its own "Can't pop empty vector" error.
        /// </summary>
        public IPersistentStack pop() { var a = new object[_items.Length - 1]; Array.Copy(_items, a, a.Length); return new PersistentVector(_meta, a); }
        public object valAt(object key) { return valAt(key, null); }
        public object valAt(object key, object notFound) { return Util.IsIntegral(key) ? nth(Convert.ToInt32(key), notFound) : notFound; }
        public bool containsKey(object key) { if (!Util.IsIntegral(key)) return false; long i = Convert.ToInt64(key); return i >= 0 && i < _items.Length; }
        public IMapEntry entryAt(object key) { return containsKey(key) ? MapEntry.create(key, nth(Convert.ToInt32(key))) : null; }
        public Associative assoc(object key, object val) { return assocN(Convert.ToInt32(key), val); }
        public override object invoke(object arg1) { return nth(Convert.ToInt32(arg1)); }
        public override string ToString() { return RT.printString(this); }
        public IEnumerator<object> GetEnumerator() { return ((IEnumerable<object>)_items).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _items.GetEnumerator(); }
        public int Count { get { return _items.Length; } }
        public bool IsReadOnly { get { return true; } }
        public bool IsFixedSize { get { return true; } }
        public bool IsSynchronized { get { return true; } }
        public object SyncRoot { get { return this; } }
        public object this[int index] { get { return _items[index]; } set { throw new InvalidOperationException(); } }
        public int Add(object value) { throw new InvalidOperationException(); }
        public void Clear() { throw new InvalidOperationException(); }
        public bool Contains(object value) { foreach (var x in _items) if (Util.equiv(x, value)) return true; return false; }
        public int IndexOf(object value) { for (int i = 0; i < _items.Length; i++) if (Util.equiv(_items[i], value)) return i; return -1; }
        public void Insert(int index, object value) { throw new InvalidOperationException(); }
        public void Remove(object value) { throw new InvalidOperationException(); }
        public void RemoveAt(int index) { throw new InvalidOperationException(); }
        public void CopyTo(Array array, int index) { _items.CopyTo(array, index); }
    }

    public static class Tuple
    {
        public static PersistentVector create() { return PersistentVector.EMPTY; }
        public static PersistentVector create(object v1) { return PersistentVector.create(v1); }
        public static PersistentVector create(object v1, object v2) { return PersistentVector.create(v1, v2); }
        public static PersistentVector create(object v1, object v2, object v3) { return PersistentVector.create(v1, v2, v3); }
        public static PersistentVector create(object v1, object v2, object v3, object v4) { return PersistentVector.create(v1, v2, v3, v4); }
        public static PersistentVector create(object v1, object v2, object v3, object v4, object v5) { return PersistentVector.create(v1, v2, v3, v4, v5); }
        public static PersistentVector create(object v1, object v2, object v3, object v4, object v5, object v6) { return PersistentVector.create(v1, v2, v3, v4, v5, v6); }
    }

    [Serializable]
    public sealed class MapEntry : PersistentVector, IMapEntry
    {
        MapEntry(IPersistentMap meta, object k, object v) : base(meta, new object[] { k, v }) { }
        public static MapEntry create(object key, object val) { return new MapEntry(null, key, val); }
        public object key() { return _items[0]; }
        public object val() { return _items[1]; }
        public override IObj withMeta(IPersistentMap meta) { return PersistentVector.create(_items).withMeta(meta); }
    }
}
