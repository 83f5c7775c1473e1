// Stand-in for ClojureCLR (clojure.lang.RT): interning, collection helpers and the root vars (*ns*, *in*, *out*,
// *loaded-libs*). Its static constructor binds the clojure.core functions the parts look up (see Core.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace clojure.lang
{
    public static class RT
    {
        public static readonly Namespace ClojureNamespace = Namespace.findOrCreate(Symbol.intern("clojure.core"));
        public static readonly Var CurrentNSVar = Var.intern(ClojureNamespace, Symbol.intern("*ns*"), ClojureNamespace).setDynamic();
        public static readonly Var InVar = Var.intern(ClojureNamespace, Symbol.intern("*in*"), Console.In).setDynamic();
        public static readonly Var OutVar = Var.intern(ClojureNamespace, Symbol.intern("*out*"), Console.Out).setDynamic();
        public static readonly Var LoadedLibsVar = Var.intern(ClojureNamespace, Symbol.intern("*loaded-libs*"), new Ref(PersistentHashSet.EMPTY)).setDynamic();

        static RT() { CurrentNSVar.bindRoot(Namespace.findOrCreate(Symbol.intern("user"))); Core.Load(); }

        /// <summary>Makes sure the runtime and its clojure.core functions are loaded.</summary>
        public static void Init() { }

        public static Keyword keyword(string ns, string name) { return Keyword.intern(ns, name); }
        public static Var var(string ns, string name) { return Var.intern(Namespace.findOrCreate(Symbol.intern(ns)), Symbol.intern(name)); }
        public static Var var(string ns, string name, object init) { return Var.intern(Namespace.findOrCreate(Symbol.intern(ns)), Symbol.intern(name), init); }

        public static IPersistentMap map(params object[] init) { return init == null || init.Length == 0 ? PersistentArrayMap.EMPTY : PersistentArrayMap.createWithCheck(init); }
        public static IPersistentMap mapUniqueKeys(params object[] init) { return map(init); }
        public static IPersistentSet set(params object[] init) { return PersistentHashSet.create(init); }
        public static IPersistentVector vector(params object[] init) { return PersistentVector.create(init); }
        public static ISeq list(params object[] init) { return (ISeq)PersistentList.create(init); }

        public static bool booleanCast(object x) { return x is bool b ? b : x != null; }
        public static bool booleanCast(bool x) { return x; }
        public static int intCast(object x) { return Convert.ToInt32(x); }
        public static int intCast(int x) { return x; }
        public static int intCast(long x) { if (x < int.MinValue || x > int.MaxValue) throw new ArgumentException("Value out of range for int: " + x); return (int)x; }
        /// <summary>
        /// This truncates without a range check, so a value such as 3e10 gives an unspecified int.
        /// ClojureCLR's intCast(double) throws for values outside the int range.
        /// </summary>
        public static int intCast(double x) { return (int)x; }

        public static ISeq seq(object coll)
        {
            if (coll == null) return null;
            if (coll is Seqable s) return s.seq();
            if (coll is string str) return str.Length == 0 ? null : ArraySeq.create(Array.ConvertAll(str.ToCharArray(), c => (object)c));
            // The whole enumerable is copied before the seq is returned, so an endless one never
            // returns. ClojureCLR's RT.seq wraps it in a lazy seq instead.
            if (coll is IEnumerable e) { var l = new List<object>(); foreach (var x in e) l.Add(x); return ArraySeq.create(l.ToArray()); }
            throw new ArgumentException("Don't know how to create ISeq from: " + coll.GetType().FullName);
        }
        public static object seqOrElse(object o) { return seq(o) == null ? null : o; }
        public static object first(object x) { var s = seq(x); return s == null ? null : s.first(); }
        public static ISeq next(object x) { var s = seq(x); return s == null ? null : s.next(); }
        public static ISeq more(object x) { var s = seq(x); return s == null ? PersistentList.EMPTY : s.more(); }
        public static ISeq cons(object x, object coll) { return coll == null ? (ISeq)new PersistentList(null, x, null, 1) : new Cons(x, seq(coll)); }

        public static int count(object o)
        {
            if (o == null) return 0;
            if (o is Counted c) return c.count();
            if (o is IPersistentCollection pc) return pc.count();
            if (o is string s) return s.Length;
            if (o is ICollection ic) return ic.Count;
            int n = 0; for (ISeq sq = seq(o); sq != null; sq = sq.next()) n++; return n;
        }
        public static object get(object coll, object key) { return get(coll, key, null); }
        public static object get(object coll, object key, object notFound)
        {
            if (coll == null) return notFound;
            if (coll is ILookup l) return l.valAt(key, notFound);
            if (coll is IPersistentSet s) return s.contains(key) ? s.get(key) : notFound;
            if (coll is IDictionary d) return d.Contains(key) ? d[key] : notFound;
            // Strings and arrays fall through to notFound here. ClojureCLR's get looks them up by
            // integer index, so (get "abc" 1) gives \b there.
            return notFound;
        }
        public static object nth(object coll, int n)
        {
            if (coll is Indexed ix) return ix.nth(n);
            // A null coll ends up throwing here, while ClojureCLR's nth returns null for nil.
            int i = 0; for (ISeq s = seq(coll); s != null; s = s.next(), i++) if (i == n) return s.first();
            throw new ArgumentOutOfRangeException("n");
        }
        public static IPersistentCollection conj(IPersistentCollection coll, object x) { return coll == null ? (IPersistentCollection)new PersistentList(null, x, null, 1) : coll.cons(x); }
        public static Associative assoc(object coll, object key, object val) { return coll == null ? PersistentArrayMap.EMPTY.assoc(key, val) : ((Associative)coll).assoc(key, val); }
        public static IEnumerator iter(object coll)
        {
            if (coll == null) return new object[0].GetEnumerator();
            if (coll is IEnumerable e) return e.GetEnumerator();
            var l = new List<object>(); for (ISeq s = seq(coll); s != null; s = s.next()) l.Add(s.first()); return l.GetEnumerator();
        }

        /// <summary>Finds a type by its full name in the loaded assemblies; null when there is none.</summary>
        public static Type classForName(string name)
        {
            var t = Type.GetType(name);
            if (t != null) return t;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) { t = a.GetType(name); if (t != null) return t; }
            return null;
        }

        internal static IPersistentMap MapCons(IPersistentMap m, object o)
        {
            if (o is IMapEntry e) return m.assoc(e.key(), e.val());
            if (o is IPersistentVector v) { if (v.count() != 2) throw new ArgumentException("Vector arg to map conj must be a pair"); return m.assoc(v.nth(0), v.nth(1)); }
            for (ISeq s = seq(o); s != null; s = s.next()) { var me = (IMapEntry)s.first(); m = m.assoc(me.key(), me.val()); }
            return m;
        }
        internal static bool SeqEquiv(object a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (!(b is Sequential || b is IList) || b is IPersistentMap) return false;
            ISeq s1 = seq(a), s2 = seq(b);
            for (; s1 != null && s2 != null; s1 = s1.next(), s2 = s2.next()) if (!Util.equiv(s1.first(), s2.first())) return false;
            return s1 == null && s2 == null;
        }

        public static string printString(object x)
        {
            var sb = new StringBuilder(); Print(x, sb); return sb.ToString();
        }
        static void Print(object x, StringBuilder sb)
        {
            if (x == null) { sb.Append("nil"); return; }
            if (x is bool b) { sb.Append(b ? "true" : "false"); return; }
            // Only backslash and double quote are escaped, and a character falls through to the
            // bare Append, so \a prints as a. ClojureCLR's printer also escapes newlines and tabs
            // and prints characters with a leading backslash.
            if (x is string s) { sb.Append('"').Append(s.Replace("\\", "\\\\").Replace("\"", "\\\"")).Append('"'); return; }
            string open, close; IEnumerable items;
            if (x is IPersistentMap m)
            {
                sb.Append('{'); bool first = true;
                foreach (var e in m) { if (!first) sb.Append(", "); first = false; Print(e.key(), sb); sb.Append(' '); Print(e.val(), sb); }
                sb.Append('}'); return;
            }
            if (x is IPersistentVector) { open = "["; close = "]"; items = (IEnumerable)x; }
            else if (x is IPersistentSet) { open = "#{"; close = "}"; items = (IEnumerable)x; }
            else if (x is ISeq || x is IPersistentList) { open = "("; close = ")"; items = (IEnumerable)x; }
            else { sb.Append(x); return; }
            sb.Append(open); bool f = true;
            foreach (var i in items) { if (!f) sb.Append(' '); f = false; Print(i, sb); }
            sb.Append(close);
        }
    }
}
