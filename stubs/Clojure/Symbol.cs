// Stand-in for ClojureCLR (clojure.lang.Symbol, Keyword): interned names, with ClojureCLR's hashes (the compiled
// records switch on them).
using System;
using System.Collections.Concurrent;

namespace clojure.lang
{
    [Serializable]
    public sealed class Symbol : AFn, IObj, Named, IHashEq, IComparable
    {
        readonly string _ns, _name; readonly IPersistentMap _meta; int _hasheq;
        Symbol(IPersistentMap meta, string ns, string name) { _meta = meta; _ns = ns; _name = name; }
        public static Symbol intern(string ns, string name) { return new Symbol(null, ns, name); }
        public static Symbol intern(string nsname)
        {
            int i = nsname.IndexOf('/');
            return i == -1 || nsname == "/" ? new Symbol(null, null, nsname) : new Symbol(null, nsname.Substring(0, i), nsname.Substring(i + 1));
        }
        public string Name { get { return _name; } }
        public string Namespace { get { return _ns; } }
        public string getNamespace() { return _ns; }
        public string getName() { return _name; }
        public override string ToString() { return _ns == null ? _name : _ns + "/" + _name; }
        public override bool Equals(object obj) { return obj is Symbol s && s._ns == _ns && s._name == _name; }
        /// <summary>ClojureCLR hashes a symbol with the .NET Framework's (64-bit, unrandomized) string hash; the
        /// compiled records switch on these values.</summary>
        public override int GetHashCode() { return Util.hashCombine(LegacyStringHash(_name), _ns == null ? 0 : LegacyStringHash(_ns)); }
        public static int LegacyStringHash(string s)
        {
            unchecked
            {
                int h1 = 5381, h2 = 5381;
                for (int i = 0; i < s.Length; i += 2)
                {
                    h1 = ((h1 << 5) + h1) ^ s[i];
                    if (i + 1 >= s.Length) break;
                    h2 = ((h2 << 5) + h2) ^ s[i + 1];
                }
                return h1 + h2 * 1566083941;
            }
        }
        public int hasheq()
        {
            if (_hasheq == 0) _hasheq = Util.hashCombine(Murmur3.HashString(_name), _ns == null ? 0 : Murmur3.HashString(_ns));
            return _hasheq;
        }
        public IPersistentMap meta() { return _meta; }
        public IObj withMeta(IPersistentMap meta) { return new Symbol(meta, _ns, _name); }
        /// <summary>
        /// This orders symbols by an ordinal comparison of their printed forms. ClojureCLR compares
        /// namespaces first, with a symbol that has none sorting first, and then compares names. So
        /// "b" sorts before "a/b" in ClojureCLR but after it here.
        /// </summary>
        public int CompareTo(object o) { return string.CompareOrdinal(ToString(), o.ToString()); }
        public override object invoke(object obj) { return RT.get(obj, this); }
        public override object invoke(object obj, object notFound) { return RT.get(obj, this, notFound); }
    }

    [Serializable]
    public sealed class Keyword : IFn, Named, IHashEq, IComparable
    {
        /// <summary>
        /// Keywords stay in this table for the life of the process. ClojureCLR holds its interned
        /// keywords through weak references, so unused ones can be collected there.
        /// </summary>
        static readonly ConcurrentDictionary<Symbol, Keyword> Table = new ConcurrentDictionary<Symbol, Keyword>();
        readonly Symbol _sym; readonly int _hasheq, _hash;
        Keyword(Symbol sym) { _sym = sym; unchecked { _hasheq = (int)(sym.hasheq() + 0x9e3779b9); _hash = (int)(sym.GetHashCode() + 0x9e3779b9); } }
        public static Keyword intern(Symbol sym) { return Table.GetOrAdd(sym, s => new Keyword(s)); }
        public static Keyword intern(string ns, string name) { return intern(Symbol.intern(ns, name)); }
        public static Keyword intern(string nsname) { return intern(Symbol.intern(nsname)); }
        public Symbol Symbol { get { return _sym; } }
        public string getNamespace() { return _sym.getNamespace(); }
        public string getName() { return _sym.getName(); }
        public override string ToString() { return ":" + _sym; }
        public override int GetHashCode() { return _hash; }
        public int hasheq() { return _hasheq; }
        public int CompareTo(object o) { return _sym.CompareTo(((Keyword)o)._sym); }
        public object invoke() { throw new ArityException(0, ToString()); }
        public object invoke(object obj) { return RT.get(obj, this); }
        public object invoke(object obj, object notFound) { return RT.get(obj, this, notFound); }
        object Bad(int n) { throw new ArityException(n, ToString()); }
        public object invoke(object a1, object a2, object a3) { return Bad(3); }
        public object invoke(object a1, object a2, object a3, object a4) { return Bad(4); }
        public object invoke(object a1, object a2, object a3, object a4, object a5) { return Bad(5); }
        public object invoke(object a1, object a2, object a3, object a4, object a5, object a6) { return Bad(6); }
        public object invoke(object a1, object a2, object a3, object a4, object a5, object a6, object a7) { return Bad(7); }
        public object invoke(object a1, object a2, object a3, object a4, object a5, object a6, object a7, object a8) { return Bad(8); }
        public object invoke(object a1, object a2, object a3, object a4, object a5, object a6, object a7, object a8, object a9) { return Bad(9); }
        public object invoke(object a1, object a2, object a3, object a4, object a5, object a6, object a7, object a8, object a9, object a10) { return Bad(10); }
        public object invoke(object a1, object a2, object a3, object a4, object a5, object a6, object a7, object a8, object a9, object a10, object a11) { return Bad(11); }
        public object invoke(object a1, object a2, object a3, object a4, object a5, object a6, object a7, object a8, object a9, object a10, object a11, object a12) { return Bad(12); }
        public object invoke(object a1, object a2, object a3, object a4, object a5, object a6, object a7, object a8, object a9, object a10, object a11, object a12, object a13) { return Bad(13); }
        public object invoke(object a1, object a2, object a3, object a4, object a5, object a6, object a7, object a8, object a9, object a10, object a11, object a12, object a13, object a14) { return Bad(14); }
        public object invoke(object a1, object a2, object a3, object a4, object a5, object a6, object a7, object a8, object a9, object a10, object a11, object a12, object a13, object a14, object a15) { return Bad(15); }
        public object invoke(object a1, object a2, object a3, object a4, object a5, object a6, object a7, object a8, object a9, object a10, object a11, object a12, object a13, object a14, object a15, object a16) { return Bad(16); }
        public object invoke(object a1, object a2, object a3, object a4, object a5, object a6, object a7, object a8, object a9, object a10, object a11, object a12, object a13, object a14, object a15, object a16, object a17) { return Bad(17); }
        public object invoke(object a1, object a2, object a3, object a4, object a5, object a6, object a7, object a8, object a9, object a10, object a11, object a12, object a13, object a14, object a15, object a16, object a17, object a18) { return Bad(18); }
        public object invoke(object a1, object a2, object a3, object a4, object a5, object a6, object a7, object a8, object a9, object a10, object a11, object a12, object a13, object a14, object a15, object a16, object a17, object a18, object a19) { return Bad(19); }
        public object invoke(object a1, object a2, object a3, object a4, object a5, object a6, object a7, object a8, object a9, object a10, object a11, object a12, object a13, object a14, object a15, object a16, object a17, object a18, object a19, object a20) { return Bad(20); }
        public object applyTo(ISeq arglist) { return AFn.ApplyToHelper(this, arglist); }
    }
}
