/*
 * Tests whether a type is a constructed ValueTuple with one to eight elements, by comparing its
 * generic definition with the listed open ValueTuple types. It can optionally check base types
 * too.
 */
using System;
using System.Linq;

namespace Nornerio.Bamboo.Utils
{
    public static class TypeExtension
    {
        private static readonly Type[] valueTupleTypes =
        {
            typeof(ValueTuple<>),
            typeof(ValueTuple<,>), 
            typeof(ValueTuple<,,>),typeof(ValueTuple<,,,>),typeof(ValueTuple<,,,,>),typeof(ValueTuple<,,,,,>),typeof(ValueTuple<,,,,,,>),typeof(ValueTuple<,,,,,,,>)
        };

        public static bool IsValueTupleType(this Type type, bool checkBaseTypes = false)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));

            while (type != null)
            {
                // For example, (int, string) has the definition ValueTuple<,> and matches. The
                // non-generic ValueTuple is not a generic type, so it does not match.
                if (type.IsGenericType && valueTupleTypes.Contains(type.GetGenericTypeDefinition()))
                {
                    return true;
                }

                if (!checkBaseTypes)
                {
                    break;
                }

                type = type.BaseType;
            }

            return false;
        }
    }
}
