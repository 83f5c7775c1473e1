// Stand-in for ClojureCLR (clojure.lang.ASeq, ArraySeq, Cons, PersistentList): immutable seqs and lists that work
// for real (seqs here are eager; the parts only walk them).
using System;
using System.Collections;
using System.Collections.Generic;

namespace clojure.lang
{
    [Serializable]
    public abstract class ASeq : IObj, ISeq, Sequential, IHashEq, IList, IEnumerable<object>
    {
        protected readonly IPersistentMap _meta;
        protected ASeq(IPersistentMap meta) { _meta = meta; }
        public IPersistentMap meta() { return _meta; }
        public abstract IObj withMeta(IPersistentMap meta);
        public abstract object first();
        public abstract ISeq next();
        public ISeq more() { return next() ?? PersistentList.EMPTY; }
        public virtual ISeq seq() { return this; }
        public virtual int count() { int n = 0; for (ISeq s = this; s != null; s = s.next()) n++; return n; }
        public virtual ISeq cons(object o) { return new Cons(o, this); }
        IPersistentCollection IPersistentCollection.cons(object o) { return cons(o); }
        public virtual IPersistentCollection empty() { return PersistentList.EMPTY; }
        public bool equiv(object o) { return RT.SeqEquiv(this, o); }
        public override bool Equals(object o) { return equiv(o); }
        public override int GetHashCode() { return hasheq(); }
        public int hasheq() { return Murmur3.HashOrdered(this); }
        public override string ToString() { return RT.printString(this); }
        public IEnumerator<object> GetEnumerator() { for (ISeq s = seq(); s != null; s = s.next()) yield return s.first(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        // Read-only IList, as ClojureCLR's seqs give it.
        public int Count { get { return count(); } }
        public bool IsReadOnly { get { return true; } }
        public bool IsFixedSize { get { return true; } }
        public bool IsSynchronized { get { return true; } }
        public object SyncRoot { get { return this; } }
        public object this[int index] { get { return RT.nth(this, index); } set { throw new InvalidOperationException(); } }
        public int Add(object value) { throw new InvalidOperationException(); }
        public void Clear() { throw new InvalidOperationException(); }
        public bool Contains(object value) { foreach (var x in this) if (Util.equiv(x, value)) return true; return false; }
        public int IndexOf(object value) { int i = 0; foreach (var x in this) { if (Util.equiv(x, value)) return i; i++; } return -1; }
        public void Insert(int index, object value) { throw new InvalidOperationException(); }
        public void Remove(object value) { throw new InvalidOperationException(); }
        public void RemoveAt(int index) { throw new InvalidOperationException(); }
        public void CopyTo(Array array, int index) { foreach (var x in this) array.SetValue(x, index++); }
    }

    [Serializable]
    public sealed class ArraySeq : ASeq, Counted
    {
        readonly object[] _a; readonly int _i;
        ArraySeq(IPersistentMap meta, object[] a, int i) : base(meta) { _a = a; _i = i; }
        public static ArraySeq create(params object[] a) { return a == null || a.Length == 0 ? null : new ArraySeq(null, a, 0); }
        public override object first() { return _a[_i]; }
        public override ISeq next() { return _i + 1 < _a.Length ? new ArraySeq(null, _a, _i + 1) : null; }
        public override int count() { return _a.Length - _i; }
        public override IObj withMeta(IPersistentMap meta) { return new ArraySeq(meta, _a, _i); }
    }

    [Serializable]
    public sealed class Cons : ASeq
    {
        readonly object _first; readonly ISeq _more;
        public Cons(object first, ISeq more) : this(null, first, more) { }
        Cons(IPersistentMap meta, object first, ISeq more) : base(meta) { _first = first; _more = more; }
        public override object first() { return _first; }
        public override ISeq next() { return _more == null ? null : _more.seq(); }
        public override IObj withMeta(IPersistentMap meta) { return new Cons(meta, _first, _more); }
    }

    [Serializable]
    public class PersistentList : ASeq, IPersistentList, Counted
    {
        public static readonly EmptyList EMPTY = new EmptyList(null);
        readonly object _first; readonly PersistentList _rest; readonly int _count;
        internal PersistentList(IPersistentMap meta, object first, PersistentList rest, int count) : base(meta) { _first = first; _rest = rest; _count = count; }
        public static IPersistentList create(IList init)
        {
            IPersistentList r = EMPTY;
            for (int i = init.Count - 1; i >= 0; i--) r = (IPersistentList)r.cons(init[i]);
            return r;
        }
        public override object first() { return _first; }
        public override ISeq next() { return _count == 1 ? null : _rest; }
        public override int count() { return _count; }
        public object peek() { return first(); }
        public IPersistentStack pop() { return _rest == null ? (IPersistentStack)EMPTY.withMeta(_meta) : _rest; }
        public override ISeq cons(object o) { return new PersistentList(_meta, o, this, _count + 1); }
        public override IPersistentCollection empty() { return (IPersistentCollection)EMPTY.withMeta(_meta); }
        public override IObj withMeta(IPersistentMap meta) { return new PersistentList(meta, _first, _rest, _count); }
    }

    [Serializable]
    public sealed class EmptyList : PersistentList
    {
        /// <summary>
        /// There is no pop override, so pop comes from PersistentList and returns an empty list
        /// because _rest is null. ClojureCLR's EmptyList.pop throws ("Can't pop empty list").
        /// </summary>
        internal EmptyList(IPersistentMap meta) : base(meta, null, null, 0) { }
        public override object first() { return null; }
        public override ISeq next() { return null; }
        public override ISeq seq() { return null; }
        public override int count() { return 0; }
        public override ISeq cons(object o) { return new PersistentList(_meta, o, null, 1); }
        public override IObj withMeta(IPersistentMap meta) { return new EmptyList(meta); }
    }
}
