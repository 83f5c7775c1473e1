// Stand-in for ClojureCLR (clojure.lang): the runtime interfaces the compiled Clojure parts implement and call.
using System;
using System.Collections.Generic;

namespace clojure.lang
{
    public interface IMeta { IPersistentMap meta(); }
    public interface IObj : IMeta { IObj withMeta(IPersistentMap meta); }
    public interface IReference : IMeta { IPersistentMap alterMeta(IFn alter, ISeq args); IPersistentMap resetMeta(IPersistentMap m); }
    public interface IDeref { object deref(); }
    public interface Seqable { ISeq seq(); }
    public interface Counted { int count(); }
    public interface Sequential { }
    public interface IRecord { }
    public interface MapEquivalence { }
    public interface IType { }
    public interface IHashEq { int hasheq(); }
    public interface Named { string getNamespace(); string getName(); }
    public interface ILookup { object valAt(object key); object valAt(object key, object notFound); }
    public interface IPersistentCollection : Seqable
    {
        int count();
        IPersistentCollection cons(object o);
        IPersistentCollection empty();
        bool equiv(object o);
    }
    public interface Associative : IPersistentCollection, ILookup
    {
        bool containsKey(object key);
        IMapEntry entryAt(object key);
        Associative assoc(object key, object val);
    }
    public interface IMapEntry { object key(); object val(); }
    public interface IPersistentMap : Associative, IEnumerable<IMapEntry>, Counted
    {
        new IPersistentMap assoc(object key, object val);
        IPersistentMap assocEx(object key, object val);
        IPersistentMap without(object key);
        new IPersistentMap cons(object o);
        new int count();
    }
    public interface ISeq : IPersistentCollection
    {
        object first();
        ISeq next();
        ISeq more();
        new ISeq cons(object o);
    }
    public interface IPersistentStack : IPersistentCollection { object peek(); IPersistentStack pop(); }
    public interface Indexed : Counted { object nth(int i); object nth(int i, object notFound); }
    public interface IPersistentVector : Associative, Sequential, IPersistentStack, Indexed
    {
        int length();
        IPersistentVector assocN(int i, object val);
        new IPersistentVector cons(object o);
        new int count();
    }
    public interface IPersistentList : Sequential, IPersistentStack { }
    public interface IPersistentSet : IPersistentCollection, Counted
    {
        IPersistentSet disjoin(object key);
        bool contains(object key);
        object get(object key);
        new int count();
    }
    public interface ILookupThunk { object get(object target); }
    public interface ILookupSite { ILookupThunk fault(object target); }
    public interface IKeywordLookup { ILookupThunk getLookupThunk(Keyword k); }
    public interface IFnArity { bool HasArity(int arity); }
    public interface Fn { }

    /// <summary>
    /// ClojureCLR's IFn also has an invoke taking twenty arguments plus a params array; this one
    /// stops at twenty fixed arguments.
    /// </summary>
    public interface IFn
    {
        object invoke();
        object invoke(object arg1);
        object invoke(object arg1, object arg2);
        object invoke(object arg1, object arg2, object arg3);
        object invoke(object arg1, object arg2, object arg3, object arg4);
        object invoke(object arg1, object arg2, object arg3, object arg4, object arg5);
        object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6);
        object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7);
        object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8);
        object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9);
        object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10);
        object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11);
        object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12);
        object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13);
        object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14);
        object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15);
        object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16);
        object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16, object arg17);
        object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16, object arg17, object arg18);
        object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16, object arg17, object arg18, object arg19);
        object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16, object arg17, object arg18, object arg19, object arg20);
        object applyTo(ISeq arglist);
    }
}
