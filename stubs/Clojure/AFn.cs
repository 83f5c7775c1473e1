// Stand-in for ClojureCLR (clojure.lang.AFn, AFunction, ArityException): the base of every compiled fn.
// Each fixed-arity invoke not overridden goes to Apply(object[]), which throws an ArityException unless a
// subclass takes variable arguments by overriding it.
using System;

namespace clojure.lang
{
    public class ArityException : ArgumentException
    {
        public readonly int actual;
        public readonly string name;
        public ArityException(int actual, string name) : base("Wrong number of args (" + actual + ") passed to: " + name) { this.actual = actual; this.name = name; }
    }

    [Serializable]
    public abstract class AFn : IFn, IFnArity
    {
        protected virtual object Apply(object[] args) { throw new ArityException(args.Length, GetType().FullName); }
        public virtual bool HasArity(int arity) { return false; }
        public virtual object applyTo(ISeq arglist) { return AFn.ApplyToHelper(this, arglist); }
        /// <summary>
        /// Finds by reflection an invoke with one object parameter per argument, and rethrows the
        /// target's own exception. ClojureCLR dispatches on the argument count directly and sends
        /// more than twenty arguments to its rest-array invoke. Here such a call throws
        /// ArityException unless the fn's type declares a matching invoke.
        /// </summary>
        public static object ApplyToHelper(IFn fn, ISeq arglist)
        {
            var a = new System.Collections.Generic.List<object>();
            for (ISeq s = arglist; s != null; s = s.next()) a.Add(s.first());
            var args = a.ToArray();
            var mi = fn.GetType().GetMethod("invoke", Array.ConvertAll(args, _ => typeof(object)));
            if (mi == null) throw new ArityException(args.Length, fn.GetType().FullName);
            try { return mi.Invoke(fn, args); }
            catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }
        public virtual object invoke() { return Apply(new object[] {  }); }
        public virtual object invoke(object arg1) { return Apply(new object[] { arg1 }); }
        public virtual object invoke(object arg1, object arg2) { return Apply(new object[] { arg1, arg2 }); }
        public virtual object invoke(object arg1, object arg2, object arg3) { return Apply(new object[] { arg1, arg2, arg3 }); }
        public virtual object invoke(object arg1, object arg2, object arg3, object arg4) { return Apply(new object[] { arg1, arg2, arg3, arg4 }); }
        public virtual object invoke(object arg1, object arg2, object arg3, object arg4, object arg5) { return Apply(new object[] { arg1, arg2, arg3, arg4, arg5 }); }
        public virtual object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6) { return Apply(new object[] { arg1, arg2, arg3, arg4, arg5, arg6 }); }
        public virtual object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7) { return Apply(new object[] { arg1, arg2, arg3, arg4, arg5, arg6, arg7 }); }
        public virtual object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8) { return Apply(new object[] { arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8 }); }
        public virtual object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9) { return Apply(new object[] { arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9 }); }
        public virtual object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10) { return Apply(new object[] { arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10 }); }
        public virtual object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11) { return Apply(new object[] { arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11 }); }
        public virtual object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12) { return Apply(new object[] { arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12 }); }
        public virtual object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13) { return Apply(new object[] { arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13 }); }
        public virtual object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14) { return Apply(new object[] { arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14 }); }
        public virtual object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15) { return Apply(new object[] { arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15 }); }
        public virtual object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16) { return Apply(new object[] { arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16 }); }
        public virtual object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16, object arg17) { return Apply(new object[] { arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16, arg17 }); }
        public virtual object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16, object arg17, object arg18) { return Apply(new object[] { arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16, arg17, arg18 }); }
        public virtual object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16, object arg17, object arg18, object arg19) { return Apply(new object[] { arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16, arg17, arg18, arg19 }); }
        public virtual object invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16, object arg17, object arg18, object arg19, object arg20) { return Apply(new object[] { arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16, arg17, arg18, arg19, arg20 }); }
    }

    [Serializable]
    public abstract class AFunction : AFn, IObj, Fn
    {
        public MethodImplCache __methodImplCache;
        public virtual IPersistentMap meta() { return null; }
        /// <summary>
        /// Returns this, so the meta is dropped and meta() stays null; ClojureCLR's AFunction
        /// returns a wrapping fn that carries the given meta.
        /// </summary>
        public virtual IObj withMeta(IPersistentMap meta) { return this; }
    }
}
