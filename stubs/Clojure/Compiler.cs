// Stand-in for ClojureCLR (clojure.lang.Compiler): what compiled namespaces call when they load. Reading and
// compiling Clojure text is not part of the stand-in.
using System;
using System.Runtime.CompilerServices;

namespace clojure.lang
{
    public static class Compiler
    {
        public enum StaticMetadataFlags { None = 0 }

        /// <summary>Names the parts of a compiled namespace, by index: a var name and its fn type, or a null name
        /// for an expression type whose static constructor runs for its side effects.</summary>
        [AttributeUsage(AttributeTargets.Class)]
        public sealed class NamespaceBodyAttribute : Attribute
        {
            public string[] names;
            public Type[] types;
            public StaticMetadataFlags[] metadataFlags;
            public Type[] metadataTypes;
        }

        public static Namespace CurrentNamespace { get { return (Namespace)RT.CurrentNSVar.deref(); } }

        /// <summary>Pushes a binding of *ns* to the current namespace (the caller pops it).</summary>
        public static void PushNS()
        {
            Var.pushThreadBindings(RT.mapUniqueKeys(RT.CurrentNSVar, CurrentNamespace));
        }

        /// <summary>Runs a namespace's body in order: each named entry binds the var to a new instance of its fn
        /// type (with its lazy metadata type), each unnamed one runs its expression type's static constructor.</summary>
        public static void InitializeNamespace(string ns, string[] names, Type[] types, StaticMetadataFlags[] metadataFlags, Type[] metadataTypes)
        {
            RT.Init();
            PushNS();
            try
            {
                for (int i = 0; i < types.Length; i++)
                {
                    if (names[i] == null)
                    {
                        RuntimeHelpers.RunClassConstructor(types[i].TypeHandle);
                        continue;
                    }
                    var v = RT.var(ns, names[i]);
                    if (metadataTypes != null && metadataTypes[i] != null) v.setLazyMetaContainerType(metadataTypes[i]);
                    v.bindRoot(Activator.CreateInstance(types[i]));
                }
            }
            finally
            {
                Var.popThreadBindings();
            }
        }
    }

    /// <summary>Keyword lookup call site: its first answer for a record or map is itself, so the caller faults
    /// in a thunk for the target's type.</summary>
    public sealed class KeywordLookupSite : ILookupSite, ILookupThunk
    {
        readonly Keyword _k;
        public KeywordLookupSite(Keyword k) { _k = k; }
        public object get(object target) { return target is IKeywordLookup || target is ILookup ? this : RT.get(target, _k); }
        public ILookupThunk fault(object target)
        {
            if (target is IKeywordLookup kl) { var t = kl.getLookupThunk(_k); if (t != null) return t; return new TypeThunk(target.GetType(), _k); }
            if (target is ILookup) return new TypeThunk(target.GetType(), _k);
            return this;
        }
        sealed class TypeThunk : ILookupThunk
        {
            readonly Type _c; readonly Keyword _k;
            public TypeThunk(Type c, Keyword k) { _c = c; _k = k; }
            public object get(object target) { return target != null && target.GetType() == _c ? ((ILookup)target).valAt(_k) : this; }
        }
    }

    /// <summary>A protocol fn's per-type cache of implementations.</summary>
    public sealed class MethodImplCache
    {
        public readonly Symbol sym;
        public readonly IPersistentMap protocol;
        public readonly Keyword methodk;
        readonly System.Collections.Generic.Dictionary<Type, object> _map;
        public MethodImplCache(Symbol sym, IPersistentMap protocol, Keyword methodk) : this(sym, protocol, methodk, new System.Collections.Generic.Dictionary<Type, object>()) { }
        MethodImplCache(Symbol sym, IPersistentMap protocol, Keyword methodk, System.Collections.Generic.Dictionary<Type, object> map) { this.sym = sym; this.protocol = protocol; this.methodk = methodk; _map = map; }
        public object fnFor(Type c) { object f; return c != null && _map.TryGetValue(c, out f) ? f : null; }
        /// <summary>A copy of this cache that also maps c to f.</summary>
        public MethodImplCache With(Type c, object f) { var m = new System.Collections.Generic.Dictionary<Type, object>(_map); m[c] = f; return new MethodImplCache(sym, protocol, methodk, m); }
    }

    /// <summary>Enumerates a record's entries: its basis fields in order, then its extension map's entries.</summary>
    public sealed class RecordEnumerable : System.Collections.Generic.IEnumerable<IMapEntry>
    {
        readonly ILookup _rec; readonly IPersistentVector _basis; readonly System.Collections.IEnumerator _ext;
        public RecordEnumerable(ILookup rec, object basis, System.Collections.IEnumerator extmapIter) { _rec = rec; _basis = (IPersistentVector)basis; _ext = extmapIter; }
        public System.Collections.Generic.IEnumerator<IMapEntry> GetEnumerator()
        {
            for (int i = 0; i < _basis.count(); i++) { var k = _basis.nth(i); yield return MapEntry.create(k, _rec.valAt(k)); }
            while (_ext != null && _ext.MoveNext()) yield return (IMapEntry)_ext.Current;
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}

namespace clojure.lang.Runtime
{
    /// <summary>IDictionaryEnumerator over a persistent map's entries.</summary>
    public sealed class ImmutableDictionaryEnumerator : System.Collections.IDictionaryEnumerator
    {
        readonly System.Collections.Generic.IEnumerator<IMapEntry> _e;
        public ImmutableDictionaryEnumerator(object map) { _e = ((IPersistentMap)map).GetEnumerator(); }
        public System.Collections.DictionaryEntry Entry { get { return new System.Collections.DictionaryEntry(_e.Current.key(), _e.Current.val()); } }
        public object Key { get { return _e.Current.key(); } }
        public object Value { get { return _e.Current.val(); } }
        public object Current { get { return Entry; } }
        public bool MoveNext() { return _e.MoveNext(); }
        public void Reset() { _e.Reset(); }
    }

    /// <summary>The language context the call-site binders are made for (one default).</summary>
    public sealed class ClojureContext
    {
        public static readonly ClojureContext Default = new ClojureContext();
    }
}

namespace clojure.lang.Runtime.Binding
{
    using System.Collections.ObjectModel;
    using System.Linq.Expressions;
    using System.Reflection;

    /// <summary>Binder of the call sites that construct records: (site, type, args...) makes a new instance of
    /// type with the constructor taking that many arguments.</summary>
    public sealed class ClojureCreateInstanceBinder : System.Runtime.CompilerServices.CallSiteBinder
    {
        readonly int _count;
        ClojureCreateInstanceBinder(int count) { _count = count; }
        public static ClojureCreateInstanceBinder CreateMe(ClojureContext context, int argCount) { return new ClojureCreateInstanceBinder(argCount); }

        public override Expression Bind(object[] args, ReadOnlyCollection<ParameterExpression> parameters, LabelTarget returnLabel)
        {
            var rest = new Expression[parameters.Count - 1];
            for (int i = 1; i < parameters.Count; i++) rest[i - 1] = Expression.Convert(parameters[i], typeof(object));
            var call = Expression.Call(typeof(ClojureCreateInstanceBinder).GetMethod("Create", BindingFlags.Static | BindingFlags.NonPublic),
                parameters[0], Expression.NewArrayInit(typeof(object), rest));
            return Expression.Return(returnLabel, Expression.Convert(call, returnLabel.Type));
        }

        static object Create(Type type, object[] args)
        {
            foreach (var c in type.GetConstructors())
            {
                var ps = c.GetParameters();
                if (ps.Length != args.Length) continue;
                bool ok = true;
                for (int i = 0; i < ps.Length && ok; i++) ok = args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
                if (ok) return c.Invoke(args);
            }
            throw new MissingMethodException(type.FullName, ".ctor/" + args.Length);
        }
    }
}
