// Stand-in for ClojureCLR (clojure.lang.Var, Namespace, AReference, Ref, LockingTransaction): vars with roots,
// lazily set metadata and per-thread binding frames; namespaces holding their vars; refs changed in a "transaction"
// that is a plain lock here.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace clojure.lang
{
    [Serializable]
    public class AReference : IReference
    {
        IPersistentMap _meta;
        public AReference() { }
        public AReference(IPersistentMap meta) { _meta = meta; }
        public virtual IPersistentMap meta() { lock (this) return _meta; }
        public IPersistentMap alterMeta(IFn alter, ISeq args) { lock (this) return _meta = (IPersistentMap)alter.applyTo(new Cons(_meta, args)); }
        public IPersistentMap resetMeta(IPersistentMap m) { lock (this) return _meta = m; }
    }

    [Serializable]
    public sealed class Namespace : AReference
    {
        static readonly ConcurrentDictionary<Symbol, Namespace> Namespaces = new ConcurrentDictionary<Symbol, Namespace>();
        readonly Symbol _name;
        readonly ConcurrentDictionary<Symbol, object> _mappings = new ConcurrentDictionary<Symbol, object>();
        Namespace(Symbol name) : base(name.meta()) { _name = name; }
        public Symbol Name { get { return _name; } }
        public Symbol getName() { return _name; }
        public static Namespace findOrCreate(Symbol name) { return Namespaces.GetOrAdd((Symbol)name.withMeta(null), n => new Namespace(name)); }
        public static Namespace find(Symbol name) { Namespace ns; return Namespaces.TryGetValue((Symbol)name.withMeta(null), out ns) ? ns : null; }
        public Var intern(Symbol sym) { return (Var)_mappings.GetOrAdd(sym, s => new Var(this, s)); }
        public Var findInternedVar(Symbol sym) { object o; return _mappings.TryGetValue(sym, out o) ? o as Var : null; }
        public Type importClass(Type t) { _mappings[Symbol.intern(t.Name)] = t; return t; }
        public object getMapping(Symbol sym) { object o; return _mappings.TryGetValue(sym, out o) ? o : null; }
        public override string ToString() { return _name.ToString(); }
    }

    [Serializable]
    public sealed class Var : AFn, IReference, IDeref
    {
        /// <summary>The root of a var nothing has bound yet; calling it throws, as ClojureCLR's Var.Unbound does.</summary>
        public sealed class Unbound : AFn
        {
            readonly Var _v;
            public Unbound(Var v) { _v = v; }
            protected override object Apply(object[] args) { throw new InvalidOperationException("Attempting to call unbound fn: " + _v); }
            public override string ToString() { return "Unbound: " + _v; }
        }

        sealed class Box { public object Val; public Box(object v) { Val = v; } }

        [ThreadStatic] static Stack<Dictionary<Var, Box>> _frames;
        static Stack<Dictionary<Var, Box>> Frames { get { return _frames ?? (_frames = new Stack<Dictionary<Var, Box>>()); } }

        public readonly Namespace ns;
        public readonly Symbol sym;
        volatile object _root;
        IPersistentMap _meta = PersistentArrayMap.EMPTY;
        Type _lazyMeta;
        bool _dynamic;

        internal Var(Namespace ns, Symbol sym) { this.ns = ns; this.sym = sym; _root = new Unbound(this); }
        public static Var intern(Namespace ns, Symbol sym) { return ns.intern(sym); }
        public static Var intern(Namespace ns, Symbol sym, object root) { var v = ns.intern(sym); v.bindRoot(root); return v; }

        public bool hasRoot() { return !(_root is Unbound); }
        public bool isBound() { return hasRoot() || FindBox() != null; }
        public object getRawRoot() { return _root; }
        /// <summary>
        /// This only swaps the root. ClojureCLR's bindRoot also runs validators, removes :macro
        /// from the var's metadata and notifies watches.
        /// </summary>
        public void bindRoot(object root) { _root = root; }
        public Var setDynamic() { _dynamic = true; return this; }
        public bool isDynamic() { return _dynamic; }

        Box FindBox() { var f = _frames; if (f == null || f.Count == 0) return null; Box b; return f.Peek().TryGetValue(this, out b) ? b : null; }
        public object deref() { var b = FindBox(); return b != null ? b.Val : _root; }
        public object get() { return deref(); }
        public object set(object val)
        {
            var b = FindBox();
            if (b == null) throw new InvalidOperationException("Can't change/establish root binding of: " + sym + " with set");
            return b.Val = val;
        }
        public bool isThreadBound() { return FindBox() != null; }

        /// <summary>Pushes a frame holding the given Var -> value bindings over the current ones.</summary>
        public static void pushThreadBindings(Associative bindings)
        {
            var f = Frames;
            var next = f.Count == 0 ? new Dictionary<Var, Box>() : new Dictionary<Var, Box>(f.Peek());
            for (ISeq s = bindings == null ? null : bindings.seq(); s != null; s = s.next())
            {
                var e = (IMapEntry)s.first();
                next[(Var)e.key()] = new Box(e.val());
            }
            f.Push(next);
        }
        public static void popThreadBindings()
        {
            var f = Frames;
            if (f.Count == 0) throw new InvalidOperationException("Pop without matching push");
            f.Pop();
        }
        public static Associative getThreadBindings()
        {
            IPersistentMap m = PersistentArrayMap.EMPTY;
            var f = _frames;
            if (f != null && f.Count > 0) foreach (var kv in f.Peek()) m = m.assoc(kv.Key, kv.Value.Val);
            return m;
        }

        /// <summary>The metadata type's static constructor sets the var's metadata the first time it is read.</summary>
        public void setLazyMetaContainerType(Type t) { lock (this) _lazyMeta = t; }
        public void setMeta(IPersistentMap m) { lock (this) _meta = m; }
        public IPersistentMap meta()
        {
            Type t;
            lock (this) { t = _lazyMeta; _lazyMeta = null; }
            if (t != null) RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            lock (this) return _meta;
        }
        public IPersistentMap alterMeta(IFn alter, ISeq args) { lock (this) return _meta = (IPersistentMap)alter.applyTo(new Cons(meta(), args)); }
        public IPersistentMap resetMeta(IPersistentMap m) { lock (this) return _meta = m; }

        public IFn fn() { return (IFn)deref(); }
        public override object applyTo(ISeq arglist) { return fn().applyTo(arglist); }
        public override string ToString() { return "#'" + ns + "/" + sym; }
        public override object invoke() { return fn().invoke(); }
        public override object invoke(object arg1) { return fn().invoke(arg1); }
        public override object invoke(object arg1, object arg2) { return fn().invoke(arg1, arg2); }
        public override object invoke(object arg1, object arg2, object arg3) { return fn().invoke(arg1, arg2, arg3); }
        public override object invoke(object arg1, object arg2, object arg3, object arg4) { return fn().invoke(arg1, arg2, arg3, arg4); }
        public override object invoke(object arg1, object arg2, object arg3, object arg4, object arg5) { return fn().invoke(arg1, arg2, arg3, arg4, arg5); }
        public override object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6) { return fn().invoke(arg1, arg2, arg3, arg4, arg5, arg6); }
        public override object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7) { return fn().invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7); }
        public override object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8) { return fn().invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8); }
        public override object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9) { return fn().invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9); }
        public override object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10) { return fn().invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10); }
        public override object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11) { return fn().invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11); }
        public override object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12) { return fn().invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12); }
        public override object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13) { return fn().invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13); }
        public override object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14) { return fn().invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14); }
        public override object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15) { return fn().invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15); }
        public override object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16) { return fn().invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16); }
        public override object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16, object arg17) { return fn().invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16, arg17); }
        public override object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16, object arg17, object arg18) { return fn().invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16, arg17, arg18); }
        public override object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16, object arg17, object arg18, object arg19) { return fn().invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16, arg17, arg18, arg19); }
        public override object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16, object arg17, object arg18, object arg19, object arg20) { return fn().invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16, arg17, arg18, arg19, arg20); }
    }

    [Serializable]
    public sealed class Ref : AReference, IDeref
    {
        object _val;
        public Ref(object initVal) { _val = initVal; }
        public object deref() { lock (this) return _val; }
        /// <summary>
        /// This applies fn at once under the ref's own lock, whether or not a transaction is
        /// running. ClojureCLR throws for alter, commute and set outside a transaction, and its
        /// commute is re-run at commit time.
        /// </summary>
        public object commute(IFn fn, ISeq args) { lock (this) return _val = fn.applyTo(new Cons(_val, args)); }
        public object alter(IFn fn, ISeq args) { return commute(fn, args); }
        public object set(object val) { lock (this) return _val = val; }
    }

    public static class LockingTransaction
    {
        static readonly object Gate = new object();
        /// <summary>Runs fn under one process-wide lock: the stand-in's whole transaction.</summary>
        public static object runInTransaction(IFn fn) { lock (Gate) return fn.invoke(); }
    }
}
