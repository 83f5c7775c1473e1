/*
 * Holds nine dynamic call sites that create instances through ClojureCreateInstanceBinder, each
 * bound against ClojureContext.Default. The static constructor fills every field by calling its
 * setter, so callers reading a field get a created site. A caller invokes a site through its
 * Target delegate, passing the site itself, the Type to build and the constructor arguments, and
 * receives the new instance as object. Each setter can be called again to replace its site with a
 * newly created one.
 */
using System;
using System.Runtime.CompilerServices;
using clojure.lang.Runtime;
using clojure.lang.Runtime.Binding;

namespace datascript.parser
{
    /// <summary>
    /// Call sites that construct the record: each takes the record type and the constructor's arguments.
    /// </summary>
    public class __InternalDynamicExpressionInits_18745
    {
        /// <summary>
        /// Takes two object arguments after the Type, and the binder is created with 2, matching
        /// that count. Example: sf0.Target(sf0, type, a, b) builds an instance from a and b.
        /// </summary>
        public static CallSite<Func<CallSite, Type, object, object, object>> sf0;
        /// <summary>
        /// Takes four objects and then two ints after the Type, and the binder count 6 matches all
        /// six parameters. The trailing ints are typed, so they are passed without boxing.
        /// </summary>
        public static CallSite<Func<CallSite, Type, object, object, object, object, int, int, object>> sf1;
        /// <summary>
        /// sf2 through sf8 are seven separate sites of this one shape, each created with count 4
        /// for its four object arguments. A caller picks the site by field, not by shape.
        /// </summary>
        public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf2;
        public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf3;
        public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf4;
        public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf5;
        public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf6;
        public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf7;
        public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf8;

        /// <summary>
        /// Runs once, before the first access to any static member, so no field is read before its
        /// setter has run. An exception from a setter here makes the whole type fail with
        /// TypeInitializationException.
        /// </summary>
        static __InternalDynamicExpressionInits_18745()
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
        }

        /// <summary>
        /// Creates the site, stores it in sf0 and returns that same site, so assigning and using it
        /// can be one expression. A second call replaces the stored site.
        /// </summary>
        public static CallSite<Func<CallSite, Type, object, object, object>> sf0_setter()
        {
            return sf0 = CallSite<Func<CallSite, Type, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 2));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, int, int, object>> sf1_setter()
        {
            return sf1 = CallSite<Func<CallSite, Type, object, object, object, object, int, int, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 6));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf2_setter()
        {
            return sf2 = CallSite<Func<CallSite, Type, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 4));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf3_setter()
        {
            return sf3 = CallSite<Func<CallSite, Type, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 4));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf4_setter()
        {
            return sf4 = CallSite<Func<CallSite, Type, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 4));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf5_setter()
        {
            return sf5 = CallSite<Func<CallSite, Type, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 4));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf6_setter()
        {
            return sf6 = CallSite<Func<CallSite, Type, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 4));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf7_setter()
        {
            return sf7 = CallSite<Func<CallSite, Type, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 4));
        }

        public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf8_setter()
        {
            return sf8 = CallSite<Func<CallSite, Type, object, object, object, object, object>>.Create((CallSiteBinder)ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 4));
        }
    }
}
