// Stand-in for ClojureCLR's clojure.core (and clojure.test): the functions the compiled parts look up with RT.var,
// each a few lines over the stand-in's collections, bound as var roots when RT loads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace clojure.lang
{
    /// <summary>A clojure.core function: a name and a body over its argument array.</summary>
    [Serializable]
    public sealed class CoreFn : AFunction
    {
        readonly string _name; readonly Func<object[], object> _body;
        public CoreFn(string name, Func<object[], object> body) { _name = name; _body = body; }
        protected override object Apply(object[] args) { return _body(args); }
        public override object applyTo(ISeq arglist) { var l = new List<object>(); for (ISeq s = arglist; s != null; s = s.next()) l.Add(s.first()); return _body(l.ToArray()); }
        public override bool HasArity(int arity) { return true; }
        public override string ToString() { return "#fn " + _name; }
    }

    public static class Core
    {
        static void Def(string ns, string name, Func<object[], object> body) { RT.var(ns, name).bindRoot(new CoreFn(ns + "/" + name, body)); }
        static void Def(string name, Func<object[], object> body) { Def("clojure.core", name, body); }
        static bool Truthy(object x) { return x != null && !(x is bool b && !b); }
        static IEnumerable<object> Items(object coll) { for (ISeq s = RT.seq(coll); s != null; s = s.next()) yield return s.first(); }
        static object Call(object f, params object[] args) { return ((IFn)f).applyTo(ArraySeq.create(args)); }
        static Keyword K(string n) { return Keyword.intern(null, n); }

        /// <summary>Namespaces the stand-in itself provides; require treats them as loaded.</summary>
        static readonly string[] Provided = { "clojure.core", "clojure.core.server", "clojure.main", "clojure.test", "clojure.string", "clojure.set", "clojure.walk", "arcadia.core" };

        internal static void Load()
        {
            var loaded = (Ref)RT.LoadedLibsVar.getRawRoot();
            foreach (var n in Provided) loaded.set(((IPersistentCollection)loaded.deref()).cons(Symbol.intern(n)));

            Def("=", a => { for (int i = 1; i < a.Length; i++) if (!Util.equiv(a[i - 1], a[i])) return false; return true; });
            Def("identical?", a => ReferenceEquals(a[0], a[1]));
            Def("not", a => !Truthy(a[0]));
            Def("boolean", a => Truthy(a[0]));
            Def("class", a => a[0]?.GetType());
            Def("instance?", a => ((Type)a[0]).IsInstanceOfType(a[1]));
            Def("zero?", a => Numbers.isZero(a[0]));
            Def("int", a => RT.intCast(a[0]));
            Def("+", a => { object r = 0L; foreach (var x in a) r = Numbers.add(r, x); return r; });
            // Uses only the first two arguments; clojure.core's bit-xor folds in any more.
            Def("bit-xor", a => Convert.ToInt64(a[0]) ^ Convert.ToInt64(a[1]));
            Def("str", a => string.Concat(a.Select(x => x == null ? "" : x is string s ? s : RT.printString(x))));
            Def("count", a => RT.count(a[0]));
            Def("seq", a => RT.seq(a[0]));
            Def("first", a => RT.first(a[0]));
            Def("last", a => { object r = null; foreach (var x in Items(a[0])) r = x; return r; });
            Def("not-empty", a => RT.seq(a[0]) == null ? null : a[0]);
            Def("list", a => PersistentList.create(a));
            Def("cons", a => RT.cons(a[0], a[1]));
            // Builds the whole list at once; clojure.core's concat is lazy.
            Def("concat", a => PersistentList.create(a.SelectMany(Items).ToList()));
            Def("conj", a => { var c = (IPersistentCollection)a[0]; for (int i = 1; i < a.Length; i++) c = RT.conj(c, a[i]); return c; });
            Def("into", a => { var c = (IPersistentCollection)a[0]; foreach (var x in Items(a[1])) c = RT.conj(c, x); return c; });
            Def("set", a => PersistentHashSet.create(Items(a[0]).ToArray()));
            Def("keys", a => RT.seq(Items(a[0]).Select(e => ((IMapEntry)e).key()).ToArray()));
            Def("vals", a => RT.seq(Items(a[0]).Select(e => ((IMapEntry)e).val()).ToArray()));
            Def("get", a => RT.get(a[0], a[1], a.Length > 2 ? a[2] : null));
            // Any other type gives false; clojure.core also checks indexes of strings and arrays
            // and throws on unsupported types.
            Def("contains?", a => a[0] is IPersistentSet s ? s.contains(a[1]) : a[0] is Associative m && m.containsKey(a[1]));
            Def("assoc", a => { object m = a[0]; for (int i = 1; i + 1 < a.Length; i += 2) m = RT.assoc(m, a[i], a[i + 1]); return m; });
            Def("dissoc", a => { if (a[0] == null) return null; var m = (IPersistentMap)a[0]; for (int i = 1; i < a.Length; i++) m = m.without(a[i]); return m; });
            Def("imap-cons", a => RT.MapCons((IPersistentMap)a[0], a[1]));
            Def("meta", a => (a[0] as IMeta)?.meta());
            Def("with-meta", a => ((IObj)a[0]).withMeta((IPersistentMap)a[1]));
            Def("update", a => RT.assoc(a[0], a[1], Call(a[2], new[] { RT.get(a[0], a[1]) }.Concat(a.Skip(3)).ToArray())));
            // Folds every item; clojure.core's reduce stops early at a reduced value.
            Def("reduce", a =>
            {
                var xs = Items(a.Length == 2 ? a[1] : a[2]).ToList();
                if (a.Length == 2 && xs.Count == 0) return ((IFn)a[0]).invoke();
                object acc = a.Length == 2 ? xs[0] : a[1];
                foreach (var x in a.Length == 2 ? xs.Skip(1) : xs) acc = ((IFn)a[0]).invoke(acc, x);
                return acc;
            });
            Def("apply", a =>
            {
                var args = a.Skip(1).Take(a.Length - 2).Concat(Items(a[a.Length - 1])).ToArray();
                return ((IFn)a[0]).applyTo(ArraySeq.create(args));
            });
            // The stand-in's collections are all persistent: transient and persistent! hand them through.
            Def("transient", a => a[0]);
            Def("persistent!", a => a[0]);
            Def("deref", a => ((IDeref)a[0]).deref());
            Def("commute", a => ((Ref)a[0]).commute((IFn)a[1], ArraySeq.create(a.Skip(2).ToArray())));
            Def("pop-thread-bindings", a => { Var.popThreadBindings(); return null; });
            Def("in-ns", a =>
            {
                var ns = Namespace.findOrCreate((Symbol)a[0]);
                // Sets the root when *ns* is not thread-bound, where clojure.core's in-ns throws.
                if (RT.CurrentNSVar.isThreadBound()) RT.CurrentNSVar.set(ns); else RT.CurrentNSVar.bindRoot(ns);
                return ns;
            });
            // Refer copies no mappings here: the compiled code names every var by its namespace.
            Def("refer", a => null);
            // Reads only a symbol or a vector's first symbol, so options such as :as and :refer
            // are ignored.
            Def("require", a => { foreach (var spec in a) Require(spec is IPersistentVector v ? (Symbol)v.nth(0) : (Symbol)spec); return null; });
            Def("-cache-protocol-fn", a => CacheProtocolFn((AFunction)a[0], a[1], a[2], a[3]));

            // clojure.test: do-report counts each report's :type in *report-counters* and hands it to report.
            RT.var("clojure.test", "*report-counters*").setDynamic().bindRoot(new Ref(PersistentArrayMap.EMPTY));
            // Prints only failures and errors; clojure.test's report also prints the message, the
            // testing context and :summary totals.
            Def("clojure.test", "report", a =>
            {
                var m = (IPersistentMap)a[0];
                var type = m.valAt(K("type"));
                if (type == K("fail") || type == K("error"))
                    ((TextWriter)RT.OutVar.deref()).WriteLine("\n" + RT.printString(type).ToUpperInvariant().TrimStart(':') + " expected: " + RT.printString(m.valAt(K("expected"))) + "\n  actual: " + RT.printString(m.valAt(K("actual"))));
                return null;
            });
            Def("clojure.test", "do-report", a =>
            {
                var type = ((IPersistentMap)a[0]).valAt(K("type"));
                var counters = (Ref)RT.var("clojure.test", "*report-counters*").deref();
                counters.commute(new CoreFn("inc-report-counter", x => RT.assoc(x[0], type, Numbers.add(RT.get(x[0], type, 0L), 1L))), null);
                return ((IFn)RT.var("clojure.test", "report").deref()).invoke(a[0]);
            });
            // Makes no :begin-test-var or :end-test-var report and binds no *testing-vars*, unlike
            // clojure.test.
            Def("clojure.test", "test-var", a =>
            {
                var v = (Var)a[0];
                var t = RT.get(v.meta(), K("test"));
                if (t == null) return null;
                ((Ref)RT.var("clojure.test", "*report-counters*").deref()).commute(new CoreFn("inc", x => RT.assoc(x[0], K("test"), Numbers.add(RT.get(x[0], K("test"), 0L), 1L))), null);
                try { ((IFn)t).invoke(); }
                catch (Exception e) { ((IFn)RT.var("clojure.test", "do-report").deref()).invoke(RT.map(K("type"), K("error"), K("message"), "Uncaught exception, not in assertion.", K("expected"), null, K("actual"), e)); }
                return null;
            });

            Server.Load();
        }

        /// <summary>Loads a namespace once: the stand-in's own namespaces count as loaded; any other is found by the
        /// compiled init class whose description is {:clojure-namespace name}, whose Initialize runs.</summary>
        static void Require(Symbol name)
        {
            var loaded = (Ref)RT.LoadedLibsVar.getRawRoot();
            if (((IPersistentSet)loaded.deref()).contains(name)) return;
            var init = Arcadia.Util.FindInitType(name.ToString());
            if (init == null) throw new FileNotFoundException("Could not locate " + name + " on load path.");
            try { init.GetMethod("Initialize").Invoke(null, null); }
            catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            loaded.commute(new CoreFn("conj", x => ((IPersistentCollection)x[0]).cons(name)), null);
        }

        /// <summary>-cache-protocol-fn: picks interf when x's type implements the protocol interface c, otherwise the
        /// protocol's registered implementation for x's type; caches the choice in pf and returns it.</summary>
        static object CacheProtocolFn(AFunction pf, object x, object c, object interf)
        {
            var cache = pf.__methodImplCache;
            var type = x?.GetType();
            object f = c is Type t && t.IsInstanceOfType(x) ? interf : FindProtocolMethod(cache, type);
            if (f == null)
                throw new ArgumentException("No implementation of method: " + cache.methodk + " of protocol: " + RT.get(cache.protocol, K("var")) + " found for class: " + (x == null ? "nil" : type.FullName));
            pf.__methodImplCache = cache.With(type, f);
            return f;
        }

        static object FindProtocolMethod(MethodImplCache cache, Type type)
        {
            var impls = RT.get(cache.protocol, K("impls"));
            if (impls == null) return null;
            for (var t = type; t != null; t = t.BaseType) { var m = RT.get(impls, t); if (m != null) return RT.get(m, cache.methodk); }
            // Takes the first listed interface with an impl; Clojure prefers the most specific
            // one.
            if (type != null) foreach (var i in type.GetInterfaces()) { var m = RT.get(impls, i); if (m != null) return RT.get(m, cache.methodk); }
            // A nil target reaches here with no type and gets the Object impl; Clojure looks up an
            // impl extended to nil and never uses Object for nil.
            var o = RT.get(impls, typeof(object));
            return o == null ? null : RT.get(o, cache.methodk);
        }
    }
}
