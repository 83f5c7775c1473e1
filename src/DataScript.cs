/*
 * Sets up protocol dispatch for a group of protocols in the datascript.impl.core namespace. Holder
 * functions give each protocol Var an empty map as its root if it has none, and attach line,
 * column and file metadata through nested classes. Method functions cast their first argument to
 * the protocol interface and call the matching method. Invoker functions look up an implementation
 * for the first argument's runtime class in a MethodImplCache, and on a miss ask
 * clojure.core/-cache-protocol-fn to supply one. Factories build an invoker around a fresh method
 * function and install the cache they are given, which must happen before the invoker is called.
 */
using System;
using clojure.lang;

[Serializable]
public class TransientCollectionInvoker : AFunction
{
    /// <summary>
    /// Resolved when the class is first initialized. Its root is read again on every cache miss, so
    /// a rebinding of -cache-protocol-fn reaches later misses.
    /// </summary>
    protected internal static Var CacheProtocolFnVar = RT.var("clojure.core", "-cache-protocol-fn");

    /// <summary>
    /// Interface type handed to -cache-protocol-fn, which uses it to decide whether the argument
    /// implements the protocol interface directly.
    /// </summary>
    protected internal static object TransientCollectionClass = RT.classForName("datascript.impl.core.ITransientCollection");

    /// <summary>
    /// Fallback function passed to -cache-protocol-fn on a miss. It is set by the constructor, and
    /// the factory below supplies a newly created method function for it.
    /// </summary>
    public object Target;

    /// <summary>
    /// Dispatch depends only on the runtime class of x; y is passed through unchanged. On the first
    /// call for a class the cache has no entry, so -cache-protocol-fn resolves an implementation
    /// and the returned function is applied to (x, y). A later call with an x of the same class
    /// takes the cached branch once that function has been recorded.
    /// </summary>
    public override object invoke(object x, object y)
    {
        // The field is read on every call rather than captured at construction. -cache-protocol-fn
        // receives this invoker and can store an expanded cache on it, which the next call then
        // sees.
        object cache = this.__methodImplCache;
        // The cast assumes the factory installed a MethodImplCache. If the field is null, the
        // fnFor call throws before any dispatch happens.
        object fn = ((MethodImplCache) cache).fnFor(Util.classOf(x));
        // Null and boolean false both count as a miss, following Clojure truthiness. A slot
        // holding false therefore behaves like an empty one.
        if (fn == null || ((fn is bool) && !(bool) fn))
        {
            // -cache-protocol-fn takes this invoker, x, the interface type and Target, and returns
            // the function to use. That function is then applied to the original arguments, so a
            // miss costs the resolution plus the call itself.
            return ((IFn) ((IFn) CacheProtocolFnVar.getRawRoot()).invoke(this, x, TransientCollectionClass, Target)).invoke(x, y);
        }
        else
        {
            // Hit path: the cached implementation is called directly and -cache-protocol-fn is not
            // consulted.
            return ((IFn) fn).invoke(x, y);
        }
    }

    /// <summary>
    /// True only for 2, the one arity with an invoke override here. Any other count reports false.
    /// </summary>
    public override bool HasArity(int x)
    {
        if (x != 2)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Only Target is set here. __methodImplCache must be assigned separately, as the factory does,
    /// before invoke is used.
    /// </summary>
    public TransientCollectionInvoker(object x)
    {
        this.Target = x;
    }
}

[Serializable]
public class TransientCollectionFnFactory : AFunction
{
    /// <summary>
    /// Each call builds a new method function and a new invoker. Two calls with the same x give
    /// separate invokers that share one cache object.
    /// </summary>
    public static object invokeStatic(object x)
    {
        object fn = new TransientCollectionConjFn();
        object invoker = new TransientCollectionInvoker(fn);
        // The cast exposes the inherited __methodImplCache field so it can be written.
        AFunction target = (AFunction) invoker;
        // x must be a MethodImplCache or null. Any other type throws InvalidCastException here. A
        // null passes the cast, but the returned invoker then throws on its first call.
        target.__methodImplCache = (MethodImplCache) x;
        return invoker;
    }

    /// <summary>
    /// Single-argument entry point that forwards to invokeStatic.
    /// </summary>
    public override object invoke(object x)
    {
        return TransientCollectionFnFactory.invokeStatic(x);
    }

    /// <summary>
    /// True only for 1, the cache argument.
    /// </summary>
    public override bool HasArity(int x)
    {
        if (x != 1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}

[Serializable]
public class SeqableVarHolder : AFunction
{
    /// <summary>
    /// Protocol Var in datascript.impl.core. The holder binds its root only when none exists and
    /// never replaces an existing root.
    /// </summary>
    protected internal static Var SeqableVar = RT.var("datascript.impl.core", "ISeqable");

    /// <summary>
    /// Keyword keys paired with the values below in the metadata maps built by the nested classes.
    /// </summary>
    protected internal static Keyword LineKeyword = RT.keyword(null, "line");

    /// <summary>
    /// Paired with :line in SeqableVarMeta's map.
    /// </summary>
    protected internal static object LineValue = 83;

    protected internal static Keyword ColumnKeyword = RT.keyword(null, "column");

    /// <summary>
    /// Paired with :column in SeqableVarMeta's map.
    /// </summary>
    protected internal static object ColumnValue = 2;

    protected internal static Keyword FileKeyword = RT.keyword(null, "file");

    /// <summary>
    /// Used by SeqableRootMeta in place of LineValue. Both hold the same number, so the two
    /// metadata maps come out equal.
    /// </summary>
    protected internal static object AltLineValue = 83;

    protected internal static object AltColumnValue = 2;

    /// <summary>
    /// Returns null if the Var already has a root; otherwise it binds an empty map and returns the
    /// Var. For example, the first call on an unbound Var binds {} and returns the Var. A second
    /// call sees hasRoot true and returns null, leaving the existing root untouched.
    /// </summary>
    public static object invokeStatic()
    {
        Var protocolVar = SeqableVarHolder.SeqableVar;
        // This registration runs before the root check, so it applies on both paths. The unbound
        // path then registers SeqableRootMeta instead.
        protocolVar.setLazyMetaContainerType(typeof(SeqableVarMeta));
        Var result;
        if (protocolVar.hasRoot())
        {
            result = null;
        }
        else
        {
            result = SeqableVarHolder.SeqableVar;
            result.setLazyMetaContainerType(typeof(SeqableRootMeta));
            // The root starts as an empty persistent map. Calling again cannot reset it, because
            // the hasRoot check comes first.
            result.bindRoot(PersistentArrayMap.EMPTY);
        }
        return result;
    }

    /// <summary>
    /// Zero-argument entry point for the Var setup; it forwards to invokeStatic.
    /// </summary>
    public override object invoke()
    {
        return SeqableVarHolder.invokeStatic();
    }

    /// <summary>
    /// True only for 0.
    /// </summary>
    public override bool HasArity(int x)
    {
        if (x != 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Its static constructor writes :line, :column and :file metadata onto the Var. C# runs a
    /// static constructor only on first use of the type, and taking typeof does not count as use.
    /// The write therefore happens only once something initializes this type.
    /// </summary>
    private class SeqableVarMeta
    {
        static SeqableVarMeta()
        {
            // RT.mapUniqueKeys builds the map without checking for duplicates, which these three
            // distinct keywords satisfy.
            SeqableVarHolder.SeqableVar.setMeta((IPersistentMap) RT.mapUniqueKeys(new object[] { SeqableVarHolder.LineKeyword, SeqableVarHolder.LineValue, SeqableVarHolder.ColumnKeyword, SeqableVarHolder.ColumnValue, SeqableVarHolder.FileKeyword, "datascript/impl/core.cljc" }));
        }
    }

    /// <summary>
    /// Same metadata as SeqableVarMeta, built from the Alt values. It is registered only on the
    /// path where the root was just bound.
    /// </summary>
    private class SeqableRootMeta
    {
        static SeqableRootMeta()
        {
            SeqableVarHolder.SeqableVar.setMeta((IPersistentMap) RT.mapUniqueKeys(new object[] { SeqableVarHolder.LineKeyword, SeqableVarHolder.AltLineValue, SeqableVarHolder.ColumnKeyword, SeqableVarHolder.AltColumnValue, SeqableVarHolder.FileKeyword, "datascript/impl/core.cljc" }));
        }
    }
}

[Serializable]
public class SeqableSeqFn : AFunction
{
    /// <summary>
    /// Direct interface call: x is cast to ISeqable and _seq's result is returned as is. An x that
    /// does not implement the interface throws InvalidCastException.
    /// </summary>
    public override object invoke(object x)
    {
        return ((datascript.impl.core.ISeqable) x)._seq();
    }

    /// <summary>
    /// True only for 1, the protocol target.
    /// </summary>
    public override bool HasArity(int x)
    {
        if (x != 1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}

[Serializable]
public class SeqableInvoker : AFunction
{
    /// <summary>
    /// Same role as in TransientCollectionInvoker: its root is fetched on each miss in this
    /// invoker.
    /// </summary>
    protected internal static Var CacheProtocolFnVar = RT.var("clojure.core", "-cache-protocol-fn");

    /// <summary>
    /// Interface type that -cache-protocol-fn checks x against for this protocol.
    /// </summary>
    protected internal static object SeqableClass = RT.classForName("datascript.impl.core.ISeqable");

    /// <summary>
    /// Holds the SeqableSeqFn that the factory supplies as the interface fallback.
    /// </summary>
    public object Target;

    /// <summary>
    /// Same cache lookup as the two-argument invokers, with x as the only argument.
    /// </summary>
    public override object invoke(object x)
    {
        object cache = this.__methodImplCache;
        // The class of x is the sole cache key. The cast requires __methodImplCache to have been
        // set, as SeqableFnFactory does.
        object fn = ((MethodImplCache) cache).fnFor(Util.classOf(x));
        if (fn == null || ((fn is bool) && !(bool) fn))
        {
            // On a miss, the function returned by -cache-protocol-fn is applied to x alone.
            return ((IFn) ((IFn) SeqableInvoker.CacheProtocolFnVar.getRawRoot()).invoke(this, x, SeqableInvoker.SeqableClass, this.Target)).invoke(x);
        }
        else
        {
            return ((IFn) fn).invoke(x);
        }
    }

    /// <summary>
    /// True only for 1, matching the single invoke override.
    /// </summary>
    public override bool HasArity(int x)
    {
        if (x != 1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// The cache is not set here; SeqableFnFactory assigns it right after construction.
    /// </summary>
    public SeqableInvoker(object x)
    {
        this.Target = x;
    }
}

[Serializable]
public class SeqableFnFactory : AFunction
{
    /// <summary>
    /// Builds a new SeqableSeqFn and invoker per call and installs x as the cache. x must be a
    /// MethodImplCache or null, as in the other factories.
    /// </summary>
    public static object invokeStatic(object x)
    {
        object fn = new SeqableSeqFn();
        object invoker = new SeqableInvoker(fn);
        AFunction target = (AFunction) invoker;
        target.__methodImplCache = (MethodImplCache) x;
        return invoker;
    }

    public override object invoke(object x)
    {
        return SeqableFnFactory.invokeStatic(x);
    }

    /// <summary>
    /// True only for 1.
    /// </summary>
    public override bool HasArity(int x)
    {
        if (x != 1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}

[Serializable]
public class TransientSetVarHolder : AFunction
{
    /// <summary>
    /// Protocol Var for ITransientSet. It follows the same bind-only-if-unbound rule as
    /// SeqableVarHolder.
    /// </summary>
    protected internal static Var TransientSetVar = RT.var("datascript.impl.core", "ITransientSet");

    protected internal static Keyword LineKeyword = RT.keyword(null, "line");

    /// <summary>
    /// Paired with :line in TransientSetVarMeta's map; AltLineValue plays the same part for
    /// TransientSetRootMeta.
    /// </summary>
    protected internal static object LineValue = 89;

    protected internal static Keyword ColumnKeyword = RT.keyword(null, "column");

    protected internal static object ColumnValue = 2;

    protected internal static Keyword FileKeyword = RT.keyword(null, "file");

    protected internal static object AltLineValue = 89;

    protected internal static object AltColumnValue = 2;

    /// <summary>
    /// Returns null when a root already exists; otherwise it binds an empty map and returns the
    /// Var.
    /// </summary>
    public static object invokeStatic()
    {
        Var protocolVar = TransientSetVarHolder.TransientSetVar;
        // Registered on both paths; the unbound branch overrides it with TransientSetRootMeta.
        protocolVar.setLazyMetaContainerType(typeof(TransientSetVarMeta));
        Var result;
        if (protocolVar.hasRoot())
        {
            result = null;
        }
        else
        {
            result = TransientSetVarHolder.TransientSetVar;
            result.setLazyMetaContainerType(typeof(TransientSetRootMeta));
            // Initial protocol map; it is only bound here when the Var had no root.
            result.bindRoot(PersistentArrayMap.EMPTY);
        }
        return result;
    }

    public override object invoke()
    {
        return TransientSetVarHolder.invokeStatic();
    }

    public override bool HasArity(int x)
    {
        if (x != 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    private class TransientSetVarMeta
    {
        static TransientSetVarMeta()
        {
            // Runs once per process, when this type is first initialized.
            TransientSetVarHolder.TransientSetVar.setMeta((IPersistentMap) RT.mapUniqueKeys(new object[] { TransientSetVarHolder.LineKeyword, TransientSetVarHolder.LineValue, TransientSetVarHolder.ColumnKeyword, TransientSetVarHolder.ColumnValue, TransientSetVarHolder.FileKeyword, "datascript/impl/core.cljc" }));
        }
    }

    private class TransientSetRootMeta
    {
        static TransientSetRootMeta()
        {
            TransientSetVarHolder.TransientSetVar.setMeta((IPersistentMap) RT.mapUniqueKeys(new object[] { TransientSetVarHolder.LineKeyword, TransientSetVarHolder.AltLineValue, TransientSetVarHolder.ColumnKeyword, TransientSetVarHolder.AltColumnValue, TransientSetVarHolder.FileKeyword, "datascript/impl/core.cljc" }));
        }
    }
}

[Serializable]
public class TransientSetDisjoinFn : AFunction
{
    public override object invoke(object x, object y)
    {
        // y is passed to _disjoin_BANG_ as given, and the interface method's result is returned
        // unchanged. A non-implementing x throws InvalidCastException.
        return ((datascript.impl.core.ITransientSet) x)._disjoin_BANG_(y);
    }

    /// <summary>
    /// True only for 2: the set and the value.
    /// </summary>
    public override bool HasArity(int x)
    {
        if (x != 2)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}

[Serializable]
public class TransientSetInvoker : AFunction
{
    protected internal static Var CacheProtocolFnVar = RT.var("clojure.core", "-cache-protocol-fn");

    protected internal static object TransientSetClass = RT.classForName("datascript.impl.core.ITransientSet");

    public object Target;

    /// <summary>
    /// Looks up the class of x in the cache, and on a miss (null or false) resolves through
    /// -cache-protocol-fn with TransientSetDisjoinFn as the fallback.
    /// </summary>
    public override object invoke(object x, object y)
    {
        object cache = this.__methodImplCache;
        object fn = ((MethodImplCache) cache).fnFor(Util.classOf(x));
        if (fn == null || ((fn is bool) && !(bool) fn))
        {
            // The resolved function is applied to both original arguments.
            return ((IFn) ((IFn) TransientSetInvoker.CacheProtocolFnVar.getRawRoot()).invoke(this, x, TransientSetInvoker.TransientSetClass, this.Target)).invoke(x, y);
        }
        else
        {
            return ((IFn) fn).invoke(x, y);
        }
    }

    public override bool HasArity(int x)
    {
        if (x != 2)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public TransientSetInvoker(object x)
    {
        this.Target = x;
    }
}

[Serializable]
public class TransientSetFnFactory : AFunction
{
    public static object invokeStatic(object x)
    {
        object fn = new TransientSetDisjoinFn();
        object invoker = new TransientSetInvoker(fn);
        AFunction target = (AFunction) invoker;
        // Same precondition as the other factories: x must be a MethodImplCache, or null, which
        // fails later on the first dispatch.
        target.__methodImplCache = (MethodImplCache) x;
        return invoker;
    }

    public override object invoke(object x)
    {
        return TransientSetFnFactory.invokeStatic(x);
    }

    public override bool HasArity(int x)
    {
        if (x != 1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}

[Serializable]
public class WithMetaVarHolder : AFunction
{
    /// <summary>
    /// Protocol Var for IWithMeta, bound to an empty map only when unbound.
    /// </summary>
    protected internal static Var WithMetaVar = RT.var("datascript.impl.core", "IWithMeta");

    protected internal static Keyword LineKeyword = RT.keyword(null, "line");

    protected internal static object LineValue = 94;

    protected internal static Keyword ColumnKeyword = RT.keyword(null, "column");

    protected internal static object ColumnValue = 2;

    protected internal static Keyword FileKeyword = RT.keyword(null, "file");

    protected internal static object AltLineValue = 94;

    protected internal static object AltColumnValue = 2;

    /// <summary>
    /// A null result means the Var was already bound and was left as it was.
    /// </summary>
    public static object invokeStatic()
    {
        Var protocolVar = WithMetaVarHolder.WithMetaVar;
        protocolVar.setLazyMetaContainerType(typeof(WithMetaVarMeta));
        Var result;
        if (protocolVar.hasRoot())
        {
            result = null;
        }
        else
        {
            result = WithMetaVarHolder.WithMetaVar;
            result.setLazyMetaContainerType(typeof(WithMetaRootMeta));
            result.bindRoot(PersistentArrayMap.EMPTY);
        }
        return result;
    }

    public override object invoke()
    {
        return WithMetaVarHolder.invokeStatic();
    }

    public override bool HasArity(int x)
    {
        if (x != 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    private class WithMetaVarMeta
    {
        static WithMetaVarMeta()
        {
            WithMetaVarHolder.WithMetaVar.setMeta((IPersistentMap) RT.mapUniqueKeys(new object[] { WithMetaVarHolder.LineKeyword, WithMetaVarHolder.LineValue, WithMetaVarHolder.ColumnKeyword, WithMetaVarHolder.ColumnValue, WithMetaVarHolder.FileKeyword, "datascript/impl/core.cljc" }));
        }
    }

    private class WithMetaRootMeta
    {
        static WithMetaRootMeta()
        {
            WithMetaVarHolder.WithMetaVar.setMeta((IPersistentMap) RT.mapUniqueKeys(new object[] { WithMetaVarHolder.LineKeyword, WithMetaVarHolder.AltLineValue, WithMetaVarHolder.ColumnKeyword, WithMetaVarHolder.AltColumnValue, WithMetaVarHolder.FileKeyword, "datascript/impl/core.cljc" }));
        }
    }
}

[Serializable]
public class WithMetaFn : AFunction
{
    public override object invoke(object x, object y)
    {
        // The metadata argument y goes to _with_meta unchanged, and that method's result is
        // returned.
        return ((datascript.impl.core.IWithMeta) x)._with_meta(y);
    }

    public override bool HasArity(int x)
    {
        if (x != 2)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}

[Serializable]
public class WithMetaInvoker : AFunction
{
    protected internal static Var CacheProtocolFnVar = RT.var("clojure.core", "-cache-protocol-fn");

    protected internal static object WithMetaClass = RT.classForName("datascript.impl.core.IWithMeta");

    public object Target;

    /// <summary>
    /// Two-argument dispatch keyed on the class of x alone. The metadata argument never affects
    /// which implementation is chosen.
    /// </summary>
    public override object invoke(object x, object y)
    {
        object cache = this.__methodImplCache;
        object fn = ((MethodImplCache) cache).fnFor(Util.classOf(x));
        if (fn == null || ((fn is bool) && !(bool) fn))
        {
            // On a miss, WithMetaFn (Target) is offered to -cache-protocol-fn for classes that
            // implement IWithMeta directly.
            return ((IFn) ((IFn) WithMetaInvoker.CacheProtocolFnVar.getRawRoot()).invoke(this, x, WithMetaInvoker.WithMetaClass, this.Target)).invoke(x, y);
        }
        else
        {
            return ((IFn) fn).invoke(x, y);
        }
    }

    public override bool HasArity(int x)
    {
        if (x != 2)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public WithMetaInvoker(object x)
    {
        this.Target = x;
    }
}

[Serializable]
public class WithMetaFnFactory : AFunction
{
    public static object invokeStatic(object x)
    {
        object fn = new WithMetaFn();
        // WithMetaFn becomes the invoker's Target; the cache comes from x on the next line.
        object invoker = new WithMetaInvoker(fn);
        AFunction target = (AFunction) invoker;
        target.__methodImplCache = (MethodImplCache) x;
        return invoker;
    }

    public override object invoke(object x)
    {
        return WithMetaFnFactory.invokeStatic(x);
    }

    public override bool HasArity(int x)
    {
        if (x != 1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}

[Serializable]
public class CollectionVarHolder : AFunction
{
    /// <summary>
    /// Protocol Var for ICollection, using the same root and metadata handling as the holders
    /// above.
    /// </summary>
    protected internal static Var CollectionVar = RT.var("datascript.impl.core", "ICollection");

    protected internal static Keyword LineKeyword = RT.keyword(null, "line");

    protected internal static object LineValue = 99;

    protected internal static Keyword ColumnKeyword = RT.keyword(null, "column");

    protected internal static object ColumnValue = 2;

    protected internal static Keyword FileKeyword = RT.keyword(null, "file");

    protected internal static object AltLineValue = 99;

    protected internal static object AltColumnValue = 2;

    /// <summary>
    /// The first call binds {} and returns the Var; later calls return null.
    /// </summary>
    public static object invokeStatic()
    {
        Var protocolVar = CollectionVarHolder.CollectionVar;
        protocolVar.setLazyMetaContainerType(typeof(CollectionVarMeta));
        Var result;
        if (protocolVar.hasRoot())
        {
            result = null;
        }
        else
        {
            result = CollectionVarHolder.CollectionVar;
            result.setLazyMetaContainerType(typeof(CollectionRootMeta));
            result.bindRoot(PersistentArrayMap.EMPTY);
        }
        return result;
    }

    public override object invoke()
    {
        return CollectionVarHolder.invokeStatic();
    }

    public override bool HasArity(int x)
    {
        if (x != 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    private class CollectionVarMeta
    {
        static CollectionVarMeta()
        {
            CollectionVarHolder.CollectionVar.setMeta((IPersistentMap) RT.mapUniqueKeys(new object[] { CollectionVarHolder.LineKeyword, CollectionVarHolder.LineValue, CollectionVarHolder.ColumnKeyword, CollectionVarHolder.ColumnValue, CollectionVarHolder.FileKeyword, "datascript/impl/core.cljc" }));
        }
    }

    private class CollectionRootMeta
    {
        static CollectionRootMeta()
        {
            CollectionVarHolder.CollectionVar.setMeta((IPersistentMap) RT.mapUniqueKeys(new object[] { CollectionVarHolder.LineKeyword, CollectionVarHolder.AltLineValue, CollectionVarHolder.ColumnKeyword, CollectionVarHolder.AltColumnValue, CollectionVarHolder.FileKeyword, "datascript/impl/core.cljc" }));
        }
    }
}

[Serializable]
public class CollectionConjFn : AFunction
{
    public override object invoke(object x, object y)
    {
        // Casts x to ICollection and returns whatever _conj returns for y.
        return ((datascript.impl.core.ICollection) x)._conj(y);
    }

    public override bool HasArity(int x)
    {
        if (x != 2)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}

[Serializable]
public class CollectionInvoker : AFunction
{
    protected internal static Var CacheProtocolFnVar = RT.var("clojure.core", "-cache-protocol-fn");

    protected internal static object CollectionClass = RT.classForName("datascript.impl.core.ICollection");

    public object Target;

    /// <summary>
    /// The cache is re-read per call, so the expansion done by -cache-protocol-fn on a miss is used
    /// by the next call with that class.
    /// </summary>
    public override object invoke(object x, object y)
    {
        object cache = this.__methodImplCache;
        object fn = ((MethodImplCache) cache).fnFor(Util.classOf(x));
        if (fn == null || ((fn is bool) && !(bool) fn))
        {
            // Target here is the CollectionConjFn created by CollectionFnFactory.
            return ((IFn) ((IFn) CollectionInvoker.CacheProtocolFnVar.getRawRoot()).invoke(this, x, CollectionInvoker.CollectionClass, this.Target)).invoke(x, y);
        }
        else
        {
            return ((IFn) fn).invoke(x, y);
        }
    }

    public override bool HasArity(int x)
    {
        if (x != 2)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public CollectionInvoker(object x)
    {
        this.Target = x;
    }
}

[Serializable]
public class CollectionFnFactory : AFunction
{
    public static object invokeStatic(object x)
    {
        // A new CollectionConjFn per factory call, so invokers do not share method-function
        // instances.
        object fn = new CollectionConjFn();
        object invoker = new CollectionInvoker(fn);
        AFunction target = (AFunction) invoker;
        target.__methodImplCache = (MethodImplCache) x;
        return invoker;
    }

    public override object invoke(object x)
    {
        return CollectionFnFactory.invokeStatic(x);
    }

    public override bool HasArity(int x)
    {
        if (x != 1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}

[Serializable]
public class FnVarHolder : AFunction
{
    /// <summary>
    /// Protocol Var for the datascript.impl.core IFn protocol, distinct from clojure.lang.IFn,
    /// which the casts elsewhere in this file use.
    /// </summary>
    protected internal static Var FnVar = RT.var("datascript.impl.core", "IFn");

    protected internal static Keyword LineKeyword = RT.keyword(null, "line");

    protected internal static object LineValue = 107;

    protected internal static Keyword ColumnKeyword = RT.keyword(null, "column");

    protected internal static object ColumnValue = 2;

    protected internal static Keyword FileKeyword = RT.keyword(null, "file");

    protected internal static object AltLineValue = 107;

    protected internal static object AltColumnValue = 2;

    /// <summary>
    /// Returns the Var only when this call bound its root, and null otherwise.
    /// </summary>
    public static object invokeStatic()
    {
        Var protocolVar = FnVarHolder.FnVar;
        protocolVar.setLazyMetaContainerType(typeof(FnVarMeta));
        Var result;
        if (protocolVar.hasRoot())
        {
            result = null;
        }
        else
        {
            result = FnVarHolder.FnVar;
            result.setLazyMetaContainerType(typeof(FnRootMeta));
            result.bindRoot(PersistentArrayMap.EMPTY);
        }
        return result;
    }

    public override object invoke()
    {
        return FnVarHolder.invokeStatic();
    }

    public override bool HasArity(int x)
    {
        if (x != 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    private class FnVarMeta
    {
        static FnVarMeta()
        {
            // Metadata for the IFn protocol Var, written once on type initialization.
            FnVarHolder.FnVar.setMeta((IPersistentMap) RT.mapUniqueKeys(new object[] { FnVarHolder.LineKeyword, FnVarHolder.LineValue, FnVarHolder.ColumnKeyword, FnVarHolder.ColumnValue, FnVarHolder.FileKeyword, "datascript/impl/core.cljc" }));
        }
    }

    private class FnRootMeta
    {
        static FnRootMeta()
        {
            FnVarHolder.FnVar.setMeta((IPersistentMap) RT.mapUniqueKeys(new object[] { FnVarHolder.LineKeyword, FnVarHolder.AltLineValue, FnVarHolder.ColumnKeyword, FnVarHolder.AltColumnValue, FnVarHolder.FileKeyword, "datascript/impl/core.cljc" }));
        }
    }
}

[Serializable]
public class FnInvokeFn : AFunction
{
    /// <summary>
    /// Widest overload: the target plus nineteen arguments, forwarded in order to _invoke.
    /// </summary>
    public override object invoke(object target, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16, object arg17, object arg18, object arg19)
    {
        return ((datascript.impl.core.IFn) target)._invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16, arg17, arg18, arg19);
    }

    /// <summary>
    /// Each overload drops the first parameter as the target and passes the rest through in the
    /// same order.
    /// </summary>
    public override object invoke(object target, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16, object arg17, object arg18)
    {
        return ((datascript.impl.core.IFn) target)._invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16, arg17, arg18);
    }

    public override object invoke(object target, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16, object arg17)
    {
        return ((datascript.impl.core.IFn) target)._invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16, arg17);
    }

    public override object invoke(object target, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16)
    {
        return ((datascript.impl.core.IFn) target)._invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16);
    }

    public override object invoke(object target, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15)
    {
        return ((datascript.impl.core.IFn) target)._invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15);
    }

    public override object invoke(object target, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14)
    {
        return ((datascript.impl.core.IFn) target)._invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14);
    }

    public override object invoke(object target, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13)
    {
        return ((datascript.impl.core.IFn) target)._invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13);
    }

    public override object invoke(object target, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12)
    {
        return ((datascript.impl.core.IFn) target)._invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12);
    }

    public override object invoke(object target, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11)
    {
        return ((datascript.impl.core.IFn) target)._invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11);
    }

    public override object invoke(object target, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10)
    {
        return ((datascript.impl.core.IFn) target)._invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10);
    }

    /// <summary>
    /// Nine forwarded arguments; the pattern is the same as the wider overloads.
    /// </summary>
    public override object invoke(object target, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9)
    {
        return ((datascript.impl.core.IFn) target)._invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9);
    }

    public override object invoke(object target, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8)
    {
        return ((datascript.impl.core.IFn) target)._invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8);
    }

    public override object invoke(object target, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7)
    {
        return ((datascript.impl.core.IFn) target)._invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7);
    }

    public override object invoke(object target, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6)
    {
        return ((datascript.impl.core.IFn) target)._invoke(arg1, arg2, arg3, arg4, arg5, arg6);
    }

    public override object invoke(object target, object arg1, object arg2, object arg3, object arg4, object arg5)
    {
        return ((datascript.impl.core.IFn) target)._invoke(arg1, arg2, arg3, arg4, arg5);
    }

    /// <summary>
    /// Four forwarded arguments. A target that does not implement the interface throws
    /// InvalidCastException in every overload.
    /// </summary>
    public override object invoke(object target, object arg1, object arg2, object arg3, object arg4)
    {
        return ((datascript.impl.core.IFn) target)._invoke(arg1, arg2, arg3, arg4);
    }

    public override object invoke(object target, object arg1, object arg2, object arg3)
    {
        return ((datascript.impl.core.IFn) target)._invoke(arg1, arg2, arg3);
    }

    public override object invoke(object target, object arg1, object arg2)
    {
        return ((datascript.impl.core.IFn) target)._invoke(arg1, arg2);
    }

    /// <summary>
    /// One forwarded argument.
    /// </summary>
    public override object invoke(object target, object arg1)
    {
        return ((datascript.impl.core.IFn) target)._invoke(arg1);
    }

    /// <summary>
    /// Target alone: _invoke is called with no arguments.
    /// </summary>
    public override object invoke(object target)
    {
        return ((datascript.impl.core.IFn) target)._invoke();
    }

    /// <summary>
    /// Counts include the target. For example, HasArity(3) is true and corresponds to _invoke(arg1,
    /// arg2). HasArity(0) and HasArity(21) are false because no overload takes those counts.
    /// </summary>
    public override bool HasArity(int x)
    {
        if ((x != 20) && (x != 19) && (x != 18) && (x != 17) && (x != 16) && (x != 15) && (x != 14) && (x != 13) && (x != 12) && (x != 11) && (x != 10) && (x != 9) && (x != 8) && (x != 7) && (x != 6) && (x != 5) && (x != 4) && (x != 3) && (x != 2) && (x != 1))
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}
