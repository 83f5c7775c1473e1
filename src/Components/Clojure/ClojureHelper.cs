/*
 * Static helpers for the Arcadia Clojure runtime. InitRuntime prepares require support, and the
 * REPL start and stop calls pass through RequireAndInvokeClojure with a fixed server name and
 * port.
 */
using Arcadia;
using System.Reflection;
using UnityEngine;

namespace Components.Clojure
{
    public class ClojureHelper
    {
        static readonly string ReplName = "default-repl-server-name";
        static readonly int ReplPort = 37221;

        public static void InitRuntime()
        {
            Util.EnsureRequireVar();
        }

        public static void StartREPL()
        {
            RequireAndInvokeClojure( "nornerio.internal.repl", "start-server", ReplName, ReplPort);
        }

        public static void StopREPL()
        {
            RequireAndInvokeClojure( "nornerio.internal.repl", "stop-server", ReplName);
        }

        public static object RequireAndInvokeClojure( string @namespace, string function, params object[] parms)
        {
            // The namespace is loaded first so the var lookup below finds the function defined.
            Util.require( @namespace);
            var var = clojure.lang.RT.var( @namespace, function);
            // The Var's public invoke is called through reflection so the params array is spread
            // as separate arguments; their count picks the overload.
            var res = var.GetType().InvokeMember("invoke", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, var, parms);
            return res;
        }
    }
}
