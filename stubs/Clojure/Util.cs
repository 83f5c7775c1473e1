// Stand-in for ClojureCLR (clojure.lang.Util, Murmur3, Numbers): equality, hashing and the number helpers the parts call.
using System;
using System.Collections;

namespace clojure.lang
{
    public static class Util
    {
        public static bool IsIntegral(object o) { return o is int || o is long || o is short || o is byte || o is sbyte || o is uint || o is ushort || o is ulong; }
        public static bool IsNumeric(object o) { return IsIntegral(o) || o is double || o is float || o is decimal; }

        public static bool equiv(object a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a == null || b == null) return false;
            if (IsNumeric(a) && IsNumeric(b)) return Numbers.equal(a, b);
            if (a is IPersistentCollection pa) return pa.equiv(b);
            if (b is IPersistentCollection pb) return pb.equiv(a);
            return a.Equals(b);
        }
        public static bool equals(object a, object b) { return ReferenceEquals(a, b) || (a != null && a.Equals(b)); }
        public static bool identical(object a, object b) { return ReferenceEquals(a, b); }
        public static int hash(object o) { return o == null ? 0 : o.GetHashCode(); }
        public static int hasheq(object o)
        {
            if (o == null) return 0;
            if (o is IHashEq h) return h.hasheq();
            if (IsIntegral(o)) return Murmur3.HashLong(Convert.ToInt64(o));
            if (o is string s) return Murmur3.HashInt(s.GetHashCode());
            return o.GetHashCode();
        }
        public static int hashCombine(int seed, int hash)
        {
            unchecked { seed ^= (int)(hash + 0x9e3779b9 + (seed << 6) + (seed >> 2)); }
            return seed;
        }
        public static Type classOf(object x) { return x == null ? null : x.GetType(); }
        public static Exception runtimeException(string s) { return new InvalidOperationException(s); }
    }

    public static class Murmur3
    {
        const int Seed = 0; const uint C1 = 0xcc9e2d51; const uint C2 = 0x1b873593;
        static uint Rotl(uint x, int r) { return (x << r) | (x >> (32 - r)); }
        static uint MixK1(uint k1) { unchecked { k1 *= C1; k1 = Rotl(k1, 15); k1 *= C2; } return k1; }
        static uint MixH1(uint h1, uint k1) { unchecked { h1 ^= k1; h1 = Rotl(h1, 13); h1 = h1 * 5 + 0xe6546b64; } return h1; }
        static int Fmix(uint h1, int length)
        {
            unchecked { h1 ^= (uint)length; h1 ^= h1 >> 16; h1 *= 0x85ebca6b; h1 ^= h1 >> 13; h1 *= 0xc2b2ae35; h1 ^= h1 >> 16; }
            return (int)h1;
        }
        public static int HashInt(int input) { if (input == 0) return 0; uint k1 = MixK1((uint)input); uint h1 = MixH1(Seed, k1); return Fmix(h1, 4); }
        public static int HashLong(long input)
        {
            if (input == 0) return 0;
            unchecked
            {
                uint low = (uint)input, high = (uint)(input >> 32);
                uint h1 = MixH1(Seed, MixK1(low));
                h1 = MixH1(h1, MixK1(high));
                return Fmix(h1, 8);
            }
        }
        public static int HashString(string input)
        {
            uint h1 = Seed;
            for (int i = 1; i < input.Length; i += 2) { uint k1 = (uint)(input[i - 1] | (input[i] << 16)); h1 = MixH1(h1, MixK1(k1)); }
            if ((input.Length & 1) == 1) { uint k1 = input[input.Length - 1]; h1 ^= MixK1(k1); }
            return Fmix(h1, 2 * input.Length);
        }
        public static int MixCollHash(int hash, int count) { uint h1 = Seed; uint k1 = MixK1((uint)hash); h1 = MixH1(h1, k1); return Fmix(h1, count); }
        public static int HashOrdered(IEnumerable xs)
        {
            int n = 0; int hash = 1;
            unchecked { foreach (var x in xs) { hash = 31 * hash + Util.hasheq(x); ++n; } }
            return MixCollHash(hash, n);
        }
        public static int HashUnordered(IEnumerable xs)
        {
            int hash = 0; int n = 0;
            unchecked { foreach (var x in xs) { hash += Util.hasheq(x); ++n; } }
            return MixCollHash(hash, n);
        }
    }

    public static class Numbers
    {
        public static object add(object x, object y)
        {
            if (Util.IsIntegral(x) && Util.IsIntegral(y)) return Convert.ToInt64(x) + Convert.ToInt64(y);
            return Convert.ToDouble(x) + Convert.ToDouble(y);
        }
        /// <summary>
        /// A long overflow wraps around here in the default unchecked context, while ClojureCLR
        /// throws an arithmetic exception on integer overflow.
        /// </summary>
        public static long add(long x, long y) { return x + y; }
        /// <summary>
        /// Mixed integer and floating operands compare as doubles here, so 1 equals 1.0.
        /// ClojureCLR's equal also requires both numbers to be in the same category, so (= 1 1.0)
        /// is false there.
        /// </summary>
        public static bool equal(object x, object y)
        {
            if (Util.IsIntegral(x) && Util.IsIntegral(y)) return Convert.ToInt64(x) == Convert.ToInt64(y);
            return Convert.ToDouble(x) == Convert.ToDouble(y);
        }
        public static bool isZero(object x) { return Util.IsIntegral(x) ? Convert.ToInt64(x) == 0 : Convert.ToDouble(x) == 0.0; }
    }
}
