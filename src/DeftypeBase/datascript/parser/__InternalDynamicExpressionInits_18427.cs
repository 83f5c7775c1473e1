/*
 * Holds five dynamic call sites built with ClojureCreateInstanceBinder in the default Clojure
 * context, each invoked with a Type and that type's constructor arguments and returning the new
 * instance as object; the static constructor creates all of them before any field is first read.
 */
using System;
using System.Runtime.CompilerServices;
using clojure.lang.Runtime;
using clojure.lang.Runtime.Binding;

namespace DeftypeBase.datascript.parser
{
    /// <summary>
    /// Call sites that construct the record: each takes the record type and the constructor's arguments.
    /// </summary>
    public class __InternalDynamicExpressionInits_18427
    {
        /// <summary>
        /// sf0 passes no arguments after the Type, matching binder arity 0.
        /// </summary>
        public static CallSite<Func<CallSite, Type, object>> sf0;
        /// <summary>
        /// Two objects then two ints at arity 4; this shape fits a constructor taking metadata,
        /// extension map and both cached hashes, such as RulesVar18123's four-argument one.
        /// </summary>
        public static CallSite<Func<CallSite, Type, object, object, int, int, object>> sf1;
        /// <summary>
        /// sf2 to sf4 share one delegate shape and arity 2, each a separate site with its own cache
        /// of bound targets.
        /// </summary>
        public static CallSite<Func<CallSite, Type, object, object, object>> sf2;
        public static CallSite<Func<CallSite, Type, object, object, object>> sf3;
        public static CallSite<Func<CallSite, Type, object, object, object>> sf4;

        static __InternalDynamicExpressionInits_18427()
        {
            sf0_setter();
            sf1_setter();
            sf2_setter();
            sf3_setter();
            sf4_setter();
        }

        /// <summary>
        /// Each setter both stores the new site in its field and returns it, so calling a setter
        /// again replaces the site and drops what it had bound.
        /// </summary>
        public static CallSite<Func<CallSite, Type, object>> sf0_setter()
        {
            return sf0 = CallSite<Func<CallSite, Type, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 0));
        }

        public static CallSite<Func<CallSite, Type, object, object, int, int, object>> sf1_setter()
        {
            return sf1 = CallSite<Func<CallSite, Type, object, object, int, int, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 4));
        }

        public static CallSite<Func<CallSite, Type, object, object, object>> sf2_setter()
        {
            return sf2 = CallSite<Func<CallSite, Type, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 2));
        }

        public static CallSite<Func<CallSite, Type, object, object, object>> sf3_setter()
        {
            return sf3 = CallSite<Func<CallSite, Type, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 2));
        }

        public static CallSite<Func<CallSite, Type, object, object, object>> sf4_setter()
        {
            return sf4 = CallSite<Func<CallSite, Type, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 2));
        }
    }
}
