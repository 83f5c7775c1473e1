using System;
using System.Linq;
using System.Numerics;
using System.Reflection;
using Robertluo;

namespace Nornerio.Bamboo.Parsers.EdnParser
{
    public partial class Parser
    {
        /// <summary>
        /// 把 EDN 数据转换为 type 类型的对象，与 ExtractValueToEdn 相对。
        /// A custom parser for the exact type wins; nil gives null; a value of the wrong EDN kind
        /// throws InvalidCastException. An enum keyword with no bound field gives null.
        /// </summary>
        internal object ExtractValueFromEdn(Robertluo.Edn edn, Type type)
        {
            if (edn == null)
            {
                throw new ArgumentNullException(nameof(edn));
            }

            // Custom parsers run before the nil check, so they also receive nil values.
            if (this.customParsers.TryGetValue(type, out var parserFunc))
            {
                return parserFunc(edn);
            }

            // An Edn target gets the node back unchanged, nil included, because this check comes
            // before IsENull.
            if (typeof(Robertluo.Edn).IsAssignableFrom(type))
            {
                return edn;
            }

            if (edn.IsENull)
            {
                return null;
            }

            if (type == typeof(Keyword))
            {
                // A direct cast, so a node of any other EDN kind throws InvalidCastException.
                return ((Robertluo.Edn.EKeyword) edn).Item;
            }

            if (type == typeof(string))
            {
                return ((Robertluo.Edn.EString) edn).Item;
            }

            if (type == typeof(Guid))
            {
                return ((Robertluo.Edn.EUuid) edn).Item;
            }

            if (type == typeof(bool))
            {
                return ((Robertluo.Edn.EBool) edn).Item;
            }

            if (type == typeof(long) || type == typeof(int) || type == typeof(short) || type == typeof(byte))
            {
                // Convert.ChangeType throws OverflowException when the integer does not fit; for
                // example, 300 into byte.
                return Convert.ChangeType(((Robertluo.Edn.EInteger) edn).Item, type);
            }

            if (type == typeof(double) || type == typeof(float) || type == typeof(decimal))
            {
                // Integers, floats and decimals all convert to any of the three targets; for
                // example, EInteger 3 into double gives 3.0.
                return Convert.ChangeType(NumberOf(edn), type);
            }

            if (type == typeof(BigInteger))
            {
                // A plain EDN integer is widened, so both big and ordinary integers read as
                // BigInteger.
                return edn is Robertluo.Edn.EBigInt big ? big.Item : new BigInteger(((Robertluo.Edn.EInteger) edn).Item);
            }

            if (type == typeof(DateTime))
            {
                // The inverse of ExtractValueToEdn, which writes a DateTime as an epoch integer.
                return EpochTime.ToUtcDateTime(((Robertluo.Edn.EInteger) edn).Item);
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.HashSet<>))
            {
                // Only a set node is accepted for a HashSet target; a vector or list throws
                // InvalidCastException.
                return this.MappingSet(type.GetGenericArguments(), (Robertluo.Edn.ESet) edn);
            }

            if (type.IsArray)
            {
                switch (edn)
                {
                    case Robertluo.Edn.EVector vector:
                        return this.MappingVector(type.GetElementType(), vector.Item);
                    case Robertluo.Edn.EList list:
                        return this.MappingVector(type.GetElementType(), list.Item);
                    case Robertluo.Edn.ESet set:
                        return this.MappingVector(type.GetElementType(), set.Item);
                    default:
                        throw new InvalidCastException($"can not parse {edn} to {type}");
                }
            }

            if (type.IsEnum)
            {
                // ToString of the keyword starts with its colon, which Substring(1) drops; for
                // example, :a/b matches a bind name of "a/b".
                var name = ((Robertluo.Edn.EKeyword) edn).ToString().Substring(1);
                // Auto-bind is off, so only enum fields that carry a binding attribute can match.
                var bindInfos = this._bindInfoCache.GetBindInfos(
                    type,
                    false,
                    BindingFlags.Public | BindingFlags.Static);
                foreach (var (updater, bindInfo) in bindInfos)
                {
                    if (bindInfo.GetBindName() == name)
                    {
                        return Enum.ToObject(type, updater.GetRawConstantValue());
                    }
                }

                return null;
            }

            // For any other type the node must be a map, read by bound member names.
            if (edn is Robertluo.Edn.EMap eMap)
            {
                return this.MappingMap(eMap, type);
            }

            throw new InvalidCastException($"can not parse {edn} to {type}");
        }

        /// <summary>
        /// Returns the number boxed as stored; the caller's Convert.ChangeType does the conversion
        /// to the target type.
        /// </summary>
        private static object NumberOf(Robertluo.Edn edn)
        {
            switch (edn)
            {
                case Robertluo.Edn.EFloat f:
                    return f.Item;
                case Robertluo.Edn.EDecimal d:
                    return d.Item;
                case Robertluo.Edn.EInteger i:
                    return i.Item;
                default:
                    throw new InvalidCastException($"{edn} is not a number");
            }
        }
    }
}
