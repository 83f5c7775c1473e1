/*
 * Converts between EDN and .NET objects by reflection. Parse and TryParse turn EDN text or values
 * into a requested type through ExtractValueFromEdn, and TryObjectToEdn walks an object with
 * ExtractValueToEdn. Both directions find fields through a shared BindInfoCache and map each bind
 * name, such as prop/id, to an EDN keyword. The Try methods swallow every exception and report
 * false with a default result, while the Parse methods let errors escape. MappingMap, MappingSet
 * and MappingVector build objects, hash sets and typed arrays from EDN maps, sets and vectors,
 * converting each element recursively.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Runtime.InteropServices;
using Robertluo;
using Microsoft.FSharp.Collections;

namespace Nornerio.Bamboo.Parsers.EdnParser
{
    public partial class Parser : IParser
    {
        /// <summary>
        /// 把一个EDN字符串解析为object数据。
        /// </summary>
        public T Parse<T>(string str)
        {
            return Parse<T>(Robertluo.Edn.Parse(str));
        }

        public T Parse<T>(Robertluo.Edn edn)
        {
            // The boxed result is cast to T, so a type mismatch throws InvalidCastException, and a
            // null result for a value-type T throws NullReferenceException.
            return (T) ExtractValueFromEdn(edn, typeof(T));
        }
        
        public bool TryObjectToEdn(object data, out Robertluo.Edn edn)
        {
            // Null has no EDN form here, so the method returns false without trying.
            if (data == null)
            {
                edn = null;
                return false;
            }
            try
            {
                edn = this.ExtractValueToEdn(data);
                return true;
            }
            catch (Exception)
            {
                edn = null;
                return false;
            }
        }

        /// <summary>
        /// 尝试反序列化
        /// </summary>
        public bool TryParse<T>(string ednStr, out T ret)
        {
            try
            {
                var edn = Robertluo.Edn.Parse(ednStr);
                // Malformed text and a failed conversion both end in the catch below, which sets
                // ret to default.
                return this.TryEdnToObject(edn, out ret);
            }
            catch (Exception)
            {
                ret = default;
                return false;
            }
        }

        public bool TryEdnToObject<T>(Robertluo.Edn edn, out T ret)
        {
            if (edn == null)
            {
                ret = default;
                return false;
            }

            try
            {
                ret = (T) this.ExtractValueFromEdn(edn, typeof(T));
                return true;
            }
            catch (Exception)
            {
                ret = default;
                return false;
            }
        }

        public delegate T ParserDelegate<T>(Parser parser, Robertluo.Edn data);

        /// <summary>
        /// Holds one converter per target type, added through RegisterCustomParser.
        /// </summary>
        private readonly Dictionary<Type, ParserFunc> customParsers = new Dictionary<Type, ParserFunc>();

        private delegate object ParserFunc(Robertluo.Edn data);

        /// <summary>
        /// 有的类型并不是简单的绑定就可以的了，所以提供运行时注册机制
        /// </summary>
        public void RegisterCustomParser<T>(ParserDelegate<T> del)
        {
            // Only one custom parser is allowed per type; a second registration throws instead of
            // replacing the first.
            if (this.customParsers.ContainsKey(typeof(T)))
            {
                throw new Exception(string.Format("a parser could handle {0} has already exists.", typeof(T)));
            }
            // The stored lambda captures this parser and passes it to del, so a custom parser can
            // call Parse for nested values.
            this.customParsers.Add(typeof(T), data => del(this, data));
        }

        internal Robertluo.Edn ExtractValueToEdn(object o)
        {
            if (o == null)
            {
                throw new ArgumentNullException(nameof(o));
            }

            var type = o.GetType();
            // Checks run in this order and the first match wins: EDN values pass through, then
            // keyword, Guid, decimal, double, BigInteger, long, int, string, bool and DateTime,
            // then hash sets, arrays and enums, and finally any other object as a map.
            if (typeof(Robertluo.Edn).IsAssignableFrom(type))
            {
                return (Robertluo.Edn)o;
            }
            var kw = o as Keyword;
            if (kw != null)
            {
                return Robertluo.Edn.NewEKeyword(kw);
            }
           
            if (o is Guid guid)
            {
                return Robertluo.Edn.NewEUuid(guid);
            }
            if (o is decimal d)
            {
                return Robertluo.Edn.NewEDecimal(d);
            }
            // Only double is matched; float, short and other numeric types fall through to
            // the map branch.
            if (o is double dbl)
            {
                return Robertluo.Edn.NewEFloat(dbl);
            }
            if (o is BigInteger n)
            {
                return Robertluo.Edn.NewEBigInt(n);
            }
            // Only long and int become EDN integers.
            if (o is long l)
            {
                return Robertluo.Edn.NewEInteger(l);
            }
            if (o is int i32)
            {
                return Robertluo.Edn.NewEInteger(i32);
            }
            if (o is string s)
            {
                return Robertluo.Edn.NewEString(s);
            }
            if (o is bool b)
            {
                return Robertluo.Edn.NewEBool(b);
            }
            if (o is DateTime dateTime)
            {
                // A DateTime is written as the integer from EpochTime.ToEpochTime, so the EDN
                // holds a number, not a date.
                return Robertluo.Edn.NewEInteger(EpochTime.ToEpochTime(dateTime));
            }
            
            // Only HashSet<T> becomes an EDN set; other generic collections such as List<T> are
            // not arrays and fall to the map branch.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(HashSet<>))
            {
                var list = new List<Robertluo.Edn>();
                foreach (var obj in (o as IEnumerable))
                {
                    list.Add(this.ExtractValueToEdn(obj));
                }
                
                return Robertluo.Edn.NewESet(new FSharpSet<Robertluo.Edn>(list));
            }
            
            if (type.IsArray)
            {
                var list = new List<Robertluo.Edn>();
                foreach (var obj in (o as IEnumerable))
                {
                    list.Add(this.ExtractValueToEdn(obj));
                }
            
                return Robertluo.Edn.NewEVector(list.ToArray());
            }

            if (type.IsEnum)
            {
                var enumType = o.GetType();
                // Convert.ToInt32 gives the enum's underlying number; a long-based enum value
                // outside the int range throws OverflowException.
                var value = Convert.ToInt32(o);

                var bindInfos = this._bindInfoCache.GetBindInfos(
                    enumType,
                    false,
                    BindingFlags.Public | BindingFlags.Static);

                // Scans the enum's public static fields that have bind info for one whose constant
                // equals the value, e.g. a member declared = 2 matches value 2, and writes that
                // member's bind name as a keyword.
                foreach (var (updater, bindInfo) in bindInfos)
                {
                    if (value == Convert.ToInt32(updater.GetRawConstantValue()))
                    {
                        return BindNameToEKeyword(bindInfo.GetBindName());
                    }
                }

                // Reached when no bound member has the value, such as a combined flags value or an
                // integer cast to the enum.
                throw new KeyNotFoundException(string.Format("[fail] can't not found enum field info: {0} - {1}", enumType, value));
            }

            var mapObject =
                new List<Tuple<Robertluo.Edn, Robertluo.Edn>>();

            var bindUpdaters = this._bindInfoCache.GetBindInfos(
                type,
                false,
                BindingFlags.Instance|BindingFlags.Public);

            foreach (var (updater, bindInfo) in bindUpdaters)
            {
                var key = BindNameToEKeyword(bindInfo.GetBindName());
                // Every bound field is converted, so a null field value makes the recursive call
                // throw ArgumentNullException and fails the whole conversion; TryObjectToEdn
                // reports that as false.
                var edn = this.ExtractValueToEdn( updater.GetValue(o));
                mapObject.Add(new Tuple<Robertluo.Edn, Robertluo.Edn>(key, edn));
            }

            return Robertluo.Edn.NewEMap(new FSharpMap<Robertluo.Edn, Robertluo.Edn>(mapObject));
        }

        private static Robertluo.Edn.EKeyword BindNameToEKeyword(string bindName)
        {
            // Splits on '/': "prop/id" gives namespace prop and name id, "id" gives a keyword with
            // no namespace, and "a/b/c" throws ArgumentException.
            var bindNames = bindName.Substring(0).Split('/');
            
            switch (bindNames.Length)
            {
                case 1:
                    return Robertluo.Edn.NewEKeyword(new Keyword(null, bindNames[0])) as Robertluo.Edn.EKeyword;
                case 2:
                    return Robertluo.Edn.NewEKeyword(new Keyword(bindNames[0], bindNames[1])) as Robertluo.Edn.EKeyword;
                default:
                    throw new ArgumentException("bindName - " + bindName);
            }
        }

        readonly BindInfoCache _bindInfoCache = new BindInfoCache();

        object MappingMap(Robertluo.Edn.EMap eMap, Type type)
        {
            // The target type needs a public parameterless constructor for CreateInstance to
            // succeed.
            var inst = Activator.CreateInstance(type);
            var items = eMap.Item;
            var bindUpdaters = this._bindInfoCache.GetBindInfos(
                type,
                true,
                BindingFlags.Instance | BindingFlags.Public);
            foreach (var (updater,  bindInfo) in bindUpdaters)
            {
                // Uses the same split rule as BindNameToEKeyword, e.g. "region/id" looks up the
                // :region/id key.
                var kws = bindInfo.GetBindName().Split('/');
                Keyword kw;
                switch (kws.Length)
                {
                    case 1:
                        kw=new Keyword(null, kws[0]);
                        break;
                    case 2:
                        kw = new Keyword(kws[0], kws[1]);
                        break;
                    default:
                        throw new ArgumentException("bindName - " + bindInfo.GetBindName());
                }

                // Keys absent from the map leave the field at whatever the constructor set, and
                // map keys with no bound field are ignored.
                if (items.TryGetValue(Robertluo.Edn.NewEKeyword(kw), out var ret))
                {
                    var obj = this.ExtractValueFromEdn(ret, updater.ValueType);
                    // A null converted value is skipped rather than assigned, so that field also
                    // keeps the constructor's value.
                    if (obj != null)
                    {
                        updater.SetValue(inst, obj);
                    }
                }
            }
            return inst;
        }

        private object MappingSet(Type[] types,Robertluo.Edn.ESet eSet)
        {
            // types[0] is the set's element type; each EDN element is converted to it and copied
            // into an array of that type.
            var type = types[0];
            var items = eSet.Item.Select(x => this.ExtractValueFromEdn(x, type)).ToList();
            var array = Array.CreateInstance(type, items.Count);
            for (var i = 0; i < items.Count; i++)
            {
                array.SetValue(items[i], i);
            }
            
            // The typed array goes to the HashSet<T> constructor that takes a collection, so
            // elements that are equal after conversion are kept only once.
            return Activator.CreateInstance( typeof(HashSet<>).MakeGenericType(type), array);
        }

        object MappingVector(Type t, IEnumerable<Robertluo.Edn> iter)
        {
            var items = iter.Select(x => this.ExtractValueFromEdn(x, t)).ToList();
            // The array is typed to t rather than object, so it can be assigned directly to a
            // field of type t[]; a converted element that t cannot hold makes SetValue throw.
            var array = Array.CreateInstance(t, items.Count);
            for (var i = 0; i < items.Count; i++)
            {
                array.SetValue(items[i], i);
            }
            
            return array;
        }
    }
}
