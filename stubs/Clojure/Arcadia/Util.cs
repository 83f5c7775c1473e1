// Stand-in for Arcadia (Arcadia.Util), the Unity host of the Clojure runtime: loading a compiled namespace by name.
using System;
using System.ComponentModel;
using clojure.lang;

namespace Arcadia
{
    public static class Util
    {
        /// <summary>Makes sure clojure.core/require is bound (the runtime is loaded).</summary>
        public static void EnsureRequireVar() { RT.Init(); }

        /// <summary>Loads the namespace through clojure.core/require.</summary>
        public static object require(string ns)
        {
            EnsureRequireVar();
            return RT.var("clojure.core", "require").invoke(Symbol.intern(ns));
        }

        /// <summary>The compiled init class of a namespace: the type described {:clojure-namespace name}.</summary>
        public static Type FindInitType(string ns)
        {
            var wanted = "{:clojure-namespace " + ns + "}";
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                {
                    if (t == null) continue;
                    foreach (DescriptionAttribute d in t.GetCustomAttributes(typeof(DescriptionAttribute), false))
                        if (d.Description == wanted) return t;
                }
            }
            return null;
        }
    }
}
