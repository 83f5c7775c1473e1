/*
 * Builds EDN pull patterns from the fields and properties of a type that carry an IBindInfo
 * attribute. A member of simple type becomes a keyword made from its bind name. A member of
 * complex type becomes a map from that keyword to the nested type's pattern, which is built
 * recursively. Each type's own entries are cached in one of two caches, chosen by whether base
 * types are included. Custom builders registered for a type take the place of the reflection path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nornerio.Bamboo.Parsers;
using Robertluo;
using static Robertluo.Edn;

namespace Nornerio.Bamboo.Pull
{

    public class PullBuilder
    {
        /// <summary>
        /// Returns a ready-made pattern for one type, used in place of reflection for that type.
        /// </summary>
        public delegate Edn[] TypePullBuilder();

        private readonly Dictionary<Type, TypePullBuilder> customBuilders = new Dictionary<Type, TypePullBuilder>();
        public void RegisterCustomBuilder<T>(TypePullBuilder builder)
        {
            // Registering again for the same type replaces the earlier builder. Builders are
            // checked before the caches on every call, but patterns already cached for an
            // enclosing type keep the nested pattern they were built with.
            customBuilders[typeof(T)] = builder;
        }

        private static readonly Type stringType = typeof(string);
        private bool IsSimpleType(Type tp)
        {
            // These types become bare keywords: primitives, enums, string, decimal, DateTime,
            // Guid, and nullable forms of any of them; for example, int? is checked through its
            // underlying int.
            return tp.IsPrimitive || tp.IsEnum || tp == stringType
                || tp == typeof(decimal) || tp == typeof(DateTime) || tp == typeof(Guid)
                || (Nullable.GetUnderlyingType(tp) is Type inner && IsSimpleType(inner));
        }

        private class TypeData
        {
            /// <summary>
            /// Holds only the type's own pattern entries. Base-type entries are not stored here;
            /// they are appended on each call.
            /// </summary>
            public List<Edn> FieldsInfo = new List<Edn>();
        }
        private readonly Dictionary<Type, TypeData> typeCache = new Dictionary<Type, TypeData>();
        /// <summary>
        /// The caches are kept apart because a nested complex member's pattern differs depending on
        /// whether base types were included.
        /// </summary>
        private readonly Dictionary<Type, TypeData> baseTypeCache = new Dictionary<Type, TypeData>();


        private class BindInfoCache
        {
            private static readonly Type bindInfoAttrType = typeof(IBindInfo);
            /// <summary>
            /// For each type, lists every attributed member as (bind type, bind name, member name),
            /// where the bind type of an array member is its element type.
            /// </summary>
            private Dictionary<Type, (Type bindType, string bindName, string memberName)[]> cache =
                new Dictionary<Type, (Type bindType, string bindName, string memberName)[]> ();

            public (Type bindType, string bindName, string memberName)[] Get(Type type)
            {
                if (!cache.TryGetValue(type, out var members))
                {
                    // Only members declared by this exact type are counted, so inherited members
                    // are reached through the BaseType recursion instead. The bind name comes from
                    // the first IBindInfo attribute, and the last Select reorders the tuple to
                    // (bindType, bindName, memberName). A string[] member reports string, so it
                    // counts as simple.
                    members = type.GetMembers(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                                                          .Where(t => t.DeclaringType == type &&
                                                          (t is System.Reflection.FieldInfo || t is System.Reflection.PropertyInfo))
                                                          .Select(f => (f, f.GetCustomAttributes(bindInfoAttrType, false)))
                                                          .Where(f => f.Item2.Length > 0)

                                                          .Select(f => (f.f is System.Reflection.FieldInfo fieldInfo ? fieldInfo.FieldType : (f.f as System.Reflection.PropertyInfo).PropertyType, f.f.Name, (f.Item2[0] as IBindInfo).GetBindName()))
                                                          .Select(f => (f.Item1.IsArray ? f.Item1.GetElementType() : f.Item1, f.Item3, f.Item2)).ToArray();

                    cache.Add(type, members);
                }

                return members;
            }
        }

        private readonly BindInfoCache bindCache = new BindInfoCache();

        private Edn[] GeneratePullStr(Type type, bool containBaseType)
        {
            if (customBuilders.TryGetValue(type, out var builder))
            {
                return builder();
            }

            var cache = containBaseType ? baseTypeCache : typeCache;
            if (!cache.TryGetValue(type, out var typeData))
            {
                typeData = new TypeData();
                // The entry is cached before it is filled, so a type that refers back to itself
                // reuses this partly filled entry instead of recursing without end.
                cache.Add(type, typeData);

                IEnumerable<(Type bindType, string bindName, string memberName)> allfields = bindCache.Get(type);

                //字段类型为简单类型(基础类型、字符串和枚举等)，只有字段名
                var selfSimpleFields = allfields
                    .Where(f => IsSimpleType(f.bindType)).Select(f => BindNameToEKeyword(f.bindName));
                
                typeData.FieldsInfo.AddRange(selfSimpleFields);

                //字段类型为复杂类型，字段和对应需要获取的数据
                var selfComplexFields = allfields
                    .Where(f => !IsSimpleType(f.bindType))
                    .Select(f => (f.memberName, BindNameToEKeyword(f.bindName), Edn.VecOf(GeneratePullStr(f.bindType, containBaseType))))
                    .Where(p => ((EVector)p.Item3).Item.Length > 0)
                    .Select(f => Edn.MapOf(Tuple.Create(f.Item2, f.Item3)));

                typeData.FieldsInfo.AddRange(selfComplexFields);
            }

            // Base-type entries are resolved again on every call by walking BaseType up to object,
            // and each level uses its own cache entry.
            var baseFieldsInfo = containBaseType && type.BaseType != null ? GeneratePullStr(type.BaseType, containBaseType) : Enumerable.Empty<Edn>();
            return typeData.FieldsInfo.Concat(baseFieldsInfo).ToArray();
        }

        public Edn[] Build<T>(bool containBaseType)
        {
            return GeneratePullStr(typeof(T), containBaseType);
        }

        public Edn[] BuildSimpleFields<T>()
        {
            // Reads only the attributed members declared on T itself. It drops complex members,
            // skips custom builders, and does not cache its result.
            return bindCache.Get(typeof(T)).Where(f => IsSimpleType(f.bindType)).Select(f => BindNameToEKeyword(f.bindName)).ToArray();
        }

        /// <summary>
        /// 转换成EKeyword, 
        /// bind的命名为一段或两段法,e.g. event/fksdlfjsl
        /// </summary>
        /// <param name="bindName">Bind Value </param>
        /// <returns>EKeyword</returns>
        private static Edn BindNameToEKeyword(string bindName)
        {
            string[] keyWords =
                bindName.Substring(0).Split(new char[] { '/' });
            // One segment gives a keyword with no namespace, and two give a namespace and a name,
            // so "event/prop-id" becomes :event/prop-id. Three or more segments throw
            // ArgumentException.
            switch (keyWords.Length)
            {
                case 1:
                    return Edn.NewEKeyword(new Keyword(null, keyWords[0]));
                case 2:
                    return Edn.NewEKeyword(new Keyword(keyWords[0], keyWords[1]));
                default:
                    throw new ArgumentException("bindName - " + bindName);
            }
        }


    }
}
