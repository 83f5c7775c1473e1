/*
 * Builds fourteen dynamic call sites that each create an object of a Type supplied at call time,
 * one setter per field, all run by the static constructor. Each setter stores a new site in its
 * field and also returns it. A site is invoked through its Target with the site first, then the
 * Type, then the arguments. The count passed to CreateMe always equals the number of arguments
 * after the Type: 9 for sf0 and 7 for every other site here.
 */
using System;
using System.Runtime.CompilerServices;
using clojure.lang.Runtime;
using clojure.lang.Runtime.Binding;

namespace datascript.db
{
    /// <summary>
    /// Call sites that construct the record: each takes the record type and the constructor's arguments.
    /// </summary>
    public class __InternalDynamicExpressionInits_15898
    {
        /// <summary>
        /// The one site here with ints: seven objects and then two ints follow the Type, nine
        /// arguments in all, matching the 9 its setter passes. The ints travel unboxed, so a caller
        /// has to pass int values in those two places.
        /// </summary>
        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, int, int, object>> sf0;
        /// <summary>
        /// sf1 through sf13, thirteen fields, share one delegate: a Type and seven objects,
        /// returning object, and each of their setters passes 7. sf0 takes the same seven objects
        /// with two trailing ints added, 7 + 2 = 9.
        /// </summary>
        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf1;
        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf2;
        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf3;
        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf4;
        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf5;
        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf6;
        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf7;
        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf8;
        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf9;
        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf10;
        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf11;
        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf12;
        /// <summary>
        /// Last field. A further site would need a field here, a setter below and a call in the
        /// static constructor before it is set up like the rest.
        /// </summary>
        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf13;

        /// <summary>
        /// Runs once, before the first access to any static member of this class, and fills all
        /// fourteen fields. Their order has no effect because each setter assigns only its own
        /// field, and the returned sites are ignored here.
        /// </summary>
        static __InternalDynamicExpressionInits_15898()
        {
            sf0_setter();
            sf1_setter();
            sf2_setter();
            sf3_setter();
            sf4_setter();
            sf5_setter();
            sf6_setter();
            sf7_setter();
            sf8_setter();
            sf9_setter();
            sf10_setter();
            sf11_setter();
            sf12_setter();
            sf13_setter();
        }

        /// <summary>
        /// A caller uses the stored site as sf0.Target(sf0, type, seven objects, two ints), and
        /// gets the created object back as object. The site goes first because every CallSite
        /// delegate takes its own site as its first parameter.
        /// </summary>
        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, int, int, object>> sf0_setter()
        {
            return sf0 = CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, int, int, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 9));
        }

        /// <summary>
        /// Calling any setter again replaces its field with a new site, so code that saved the old
        /// site keeps using that one, while code that reads the field afresh gets the new one.
        /// </summary>
        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf1_setter()
        {
            return sf1 = CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 7));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf2_setter()
        {
            return sf2 = CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 7));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf3_setter()
        {
            return sf3 = CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 7));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf4_setter()
        {
            return sf4 = CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 7));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf5_setter()
        {
            return sf5 = CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 7));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf6_setter()
        {
            return sf6 = CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 7));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf7_setter()
        {
            return sf7 = CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 7));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf8_setter()
        {
            return sf8 = CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 7));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf9_setter()
        {
            return sf9 = CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 7));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf10_setter()
        {
            return sf10 = CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 7));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf11_setter()
        {
            return sf11 = CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 7));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf12_setter()
        {
            return sf12 = CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 7));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>> sf13_setter()
        {
            // Like every setter here, it gets its binder from CreateMe with
            // ClojureContext.Default, so all fourteen sites bind against the same context.
            return sf13 = CallSite<Func<CallSite, Type, object, object, object, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 7));
        }
    }
}
