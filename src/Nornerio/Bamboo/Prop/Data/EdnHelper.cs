/*
 * Builds EDN values, mostly the pull patterns the data classes use to name the keyed fields to
 * fetch. ParseKw turns strings like "prop/id" into namespaced keywords, and the vector, map and
 * pair helpers nest them into patterns. One shared PullBuilder generates field lists from types.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Nornerio.Bamboo.Pull;
using Robertluo;

namespace Nornerio.Bamboo.Prop.Data
{
    public static class EdnHelper
    {
        /// <summary>
        /// Static and shared by all callers; RegisterCustomPullBuilder changes it, so a custom
        /// builder must be registered before the generators run for that type.
        /// </summary>
        private static readonly PullBuilder sPullBuilder = new PullBuilder();

        /// <summary>
        /// Splits at '/': "prop/id" gives namespace prop and name id. Without a slash the whole
        /// string is a name with a null namespace, and parts after a second slash are not used.
        /// </summary>
        public static Edn ParseKw(this string keyword)
        {
            var parts = keyword.Split('/');
            if (!(parts.Length > 1))
            {
                return Edn.Kw(null, keyword);
            }
            else
            {
                return Edn.Kw(parts[0], parts[1]);
            }
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public static Edn ToKw(this string keyword)
        {
            return ParseKw(keyword);
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public static Edn WrapVec(this Edn element)
        {
            return Edn.VecOf(element);
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public static Edn SmartVec(params Edn[] elements)
        {
            return Edn.VecOf(elements);
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public static Edn ToEString(this string str)
        {
            return Edn.NewEString(str);
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public static Edn ToEUUID(this string str)
        {
            return Edn.NewEUuid(Guid.Parse(str));
        }

        public static Edn KwVector(params string[] keywords)
        {
            return Vector(keywords.Select(ParseKw).ToArray());
        }


        /// <summary>
        /// Keywords come first, then the extra items in order; null extras are dropped by Vector,
        /// which lets callers pass optional parts as null.
        /// </summary>
        public static Edn KwVector(string[] keywords, params Edn[] others)
        {
            return Vector(keywords.Select(ParseKw).Concat(others).ToArray());
        }


        /// <summary>
        /// Lets callers pass conditional entries as null; for example Vector(a, null, b) gives [a
        /// b].
        /// </summary>
        public static Edn Vector(params Edn[] items)
        {
            // remove null
            return Edn.VecOf(Array.FindAll(items, i => i != null));
        }

        public static Pair Pair(Edn item1, Edn item2)
        {
            return new Pair(item1, item2);
        }

        public static Pair KwPair(string key, Edn value)
        {
            return Pair(ParseKw(key), value);
        }

        public static Pair KwStrPair(string key, string value)
        {
            return Pair(ParseKw(key), Edn.NewEString(value));
        }

        public static Pair KwUuidPair(string key, Guid value)
        {
            return Pair(ParseKw(key), Edn.NewEUuid(value));
        }

        public static Pair KwUuidPair(string key, string guidStr)
        {
            return KwUuidPair(key, Guid.Parse(guidStr));
        }

        public static Pair KwKwPair(string key, string value)
        {
            return Pair(ParseKw(key), ParseKw(value));
        }

        public static Edn KwMap(string key, Edn value)
        {
            return Map(KwPair(key, value));
        }

        /// <summary>
        /// Builds a one-entry map, the shape a pull pattern uses for a join such as {:prop/owner
        /// [...]}; a null pair is rejected up front.
        /// </summary>
        public static Edn Map(Pair pair)
        {
            if (pair == null)
            {
                throw new ArgumentNullException(nameof(pair));
            }

            return Edn.MapOf(new[] {pair});
        }

        /// <summary>
        /// Flattens one level: vector arguments contribute their items and anything else stays as
        /// is, so UnpackVec([a b], m) gives a, b, m. Vectors nested inside those items are left
        /// alone.
        /// </summary>
        public static Edn[] UnpackVec(params Edn[] edns)
        {
            return edns.SelectMany(edn =>
            {
                if (edn is Edn.EVector vec)
                {
                    return vec.Item;
                }
                else
                {
                    return new[] {edn};
                }
            }).ToArray();
        }

        public static Edn GeneratePullStrForSimpleFields<T>()
        {
            return Edn.VecOf(sPullBuilder.BuildSimpleFields<T>());
        }

        public static Edn GeneratePullStr<T>(bool containBaseType)
        {
            return Edn.VecOf(sPullBuilder.Build<T>(containBaseType));
        }

        [ExcludeFromCodeCoverage]
        public static void RegisterCustomPullBuilder<T>(PullBuilder.TypePullBuilder builder)
        {
            sPullBuilder.RegisterCustomBuilder<T>(builder);
        }
    }

    /// <summary>
    /// Key-value entry for Edn.MapOf; ToString prints both items separated by a space, and Unpack
    /// returns them as a two-item array.
    /// </summary>
    public class Pair : Tuple<Edn, Edn>
    {
        public Pair(Edn item1, Edn item2) : base(item1, item2)
        {
        }

        public override string ToString()
        {
            return $"{Item1} {Item2}";
        }

        public Edn[] Unpack()
        {
            return new[] {Item1, Item2};
        }
    }
}
