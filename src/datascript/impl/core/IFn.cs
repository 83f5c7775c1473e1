/*
 * Declares a calling contract by argument count: twenty _invoke overloads, taking from zero up to
 * nineteen objects and each returning object. A type that implements it has to supply every
 * overload. A caller reaches one overload or another only by how many arguments it passes.
 */
namespace datascript.impl.core
{
    /// <summary>
    /// Protocol datascript.impl.core/IFn: calling a value with 0 to 19 arguments.
    /// </summary>
    public interface IFn
    {
        /// <summary>
        /// The zero-argument form. Overloads differ only in their count, since every parameter is
        /// typed object.
        /// </summary>
        object _invoke();
        object _invoke(object arg1);
        object _invoke(object arg1, object arg2);
        object _invoke(object arg1, object arg2, object arg3);
        object _invoke(object arg1, object arg2, object arg3, object arg4);
        object _invoke(object arg1, object arg2, object arg3, object arg4, object arg5);
        /// <summary>
        /// The overload for n arguments takes arg1 through argN in order. An implementation that
        /// only means to handle some counts still has to declare all the rest.
        /// </summary>
        object _invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6);
        object _invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7);
        object _invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8);
        object _invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9);
        object _invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10);
        object _invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11);
        object _invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12);
        object _invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13);
        object _invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14);
        object _invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15);
        object _invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16);
        object _invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16, object arg17);
        object _invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16, object arg17, object arg18);
        /// <summary>
        /// The widest form, with nineteen arguments. There is no overload with more, nor one taking
        /// an array, so a call with twenty or more arguments has no member here to go to.
        /// </summary>
        object _invoke(object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16, object arg17, object arg18, object arg19);
    }
}
