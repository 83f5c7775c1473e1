/*
 * Converts LitJson data into typed values by reflection. Parse and TryParse all lead into
 * ExtractValueFromJsonData, which picks a conversion by target type. It tries registered custom
 * parsers first, then primitives, BigInteger, DateTime, HashSet, arrays, enums, Guid and value
 * tuples, and finally generic object mapping through bind infos from one shared BindInfoCache.
 * Containers recurse per element through the non-throwing wrapper, so one bad element becomes null
 * instead of failing the whole value. Errors go to the optional Logger.
 */
namespace Nornerio.Bamboo.Parsers.JsonParser
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Numerics;
    using Nornerio.Bamboo.Debug;
    using Nornerio.Bamboo.Extensions.HelperExtension;
    using Nornerio.Bamboo.Extensions.LitJsonExtension;
    using Nornerio.Bamboo.Utils;
    using LitJson;

    public class Parser : IParser
    {
        /// <summary>
        /// Keyed by exact target type. It is checked before every built-in conversion, so a
        /// registration overrides the default handling for that type.
        /// </summary>
        private readonly Dictionary<Type, ParserFunc> customParsers = new Dictionary<Type, ParserFunc>();
        private readonly BindInfoCache _bindInfoCache = new BindInfoCache();
        private delegate object ParserFunc(JsonData data);

        public delegate T ParserDelegate<T>(Parser parser, JsonData data);

        public T Parse<T>(string str)
        {
            // A string target gets the raw text back unparsed, so plain non-JSON strings are
            // returned as given.
            if (typeof(T) == typeof(string))
            {
                return (T) (object)str;
            }

            return Parse<T>(JsonMapper.ToObject(str));
        }

        public T Parse<T>(JsonData jsonData)
        {
            // Exceptions are logged and swallowed, and extraction then gives null; unlike
            // TryParse, the caller gets no success flag.
            return (T) ExtractValueFromJsonDataNoException(jsonData, typeof(T));
        }

        public bool TryParse<T>(string str, out T ret)
        {
            try
            {
                if (typeof(T) == typeof(string))
                {
                    ret = (T) (object) str;
                    return true;
                }
                return TryParse(JsonMapper.ToObject(str), out ret);
            }
            catch (Exception e)
            {
                ret = default;
                LogError(e);
                return false;
            }
        }

        public bool TryParse<T>(JsonData jsonData, out T ret)
        {
            try
            {
                var result = ExtractValueFromJsonData(jsonData, typeof(T));
                // A null extraction counts as failure, e.g. an enum string that matches no
                // member's bind name.
                if (result == null)
                {
                    ret = default;
                    return false;
                }
                ret = (T)result;
                return true;
            }
            catch (Exception e)
            {

                ret = default;
                LogError(e);
                return false;
            }
        }

        public void RegisterCustomParser<T>(ParserDelegate<T> del)
        {
            // Only one parser per type is allowed; a second registration throws instead of
            // replacing the first.
            if (customParsers.ContainsKey(typeof(T)))
            {
                throw new Exception($"a parser could handle {typeof(T)} has already exists.");
            }

            // The wrapper captures this parser, so the delegate can call back into it for nested
            // values.
            customParsers.Add(typeof(T), (data) => del.Invoke(this, data));
        }

        public bool TryGetBindNameFromEnum<T>(T e, out string str) where T : Enum
        {
            try
            {
                // The enum is converted to int for comparison; an enum whose value does not fit in
                // int throws here and ends in the catch below.
                var uValue = Convert.ToInt32(e);
                // An enum's members are its public static fields. With auto-binding, every member
                // gets a bind info, named by its CommField key or else by its own name.
                var infos = _bindInfoCache.GetBindInfos(typeof(T), true, System.Reflection.BindingFlags.Static |
                                                                         System.Reflection.BindingFlags.Public);
                foreach (var (field, info) in infos)
                {
                    // The field is static, so the instance argument plays no part in the read. The
                    // first member whose value matches wins, so two members sharing a number
                    // resolve to whichever reflection returns first.
                    if ((int)field.GetValue(e) == uValue)
                    {
                        str = info.GetBindName();
                        return true;
                    }
                }

                str = null;
                return false;
            }
            catch (Exception)
            {
                str = null;
                return false;
            }
        }

        #region private

        /// <summary>
        /// Used for nested values, so a failing element or tuple item is logged and becomes null
        /// while its siblings still parse.
        /// </summary>
        private object ExtractValueFromJsonDataNoException(JsonData jsonData, Type t)
        {
            try
            {
                return ExtractValueFromJsonData(jsonData, t);
            }
            catch (Exception e)
            {
                LogError(e);
                return null;
            }
        }

        private object ExtractValueFromJsonData(JsonData jsonData, Type t)
        {
            if (customParsers.TryGetValue(t, out ParserFunc parserFunc))
            {
                return parserFunc(jsonData);
            }

            if (t == typeof(long))
            {
                return (long) jsonData;
            }

            if (t == typeof(decimal))
            {
                // decimal is built from a double, so it carries only double precision.
                return (decimal) ToDouble(jsonData);
            }

            if (t == typeof(int))
            {
                return (int) jsonData;
            }

            if (t == typeof(double))
            {
                return ToDouble(jsonData);
            }

            if (t == typeof(float))
            {
                return (float) ToDouble(jsonData);
            }

            if (t == typeof(bool))
            {
                return (bool) jsonData;
            }

            if (t == typeof(string))
            {
                return (string) jsonData;
            }

            if (t == typeof(BigInteger))
            {
                // BigInteger is read through long, so only values within long's range come
                // through.
                return new BigInteger((long) jsonData);
            }

            if (t == typeof(DateTime))
            {
                // The JSON holds an epoch time as a long, and EpochTime turns it into a UTC
                // DateTime.
                return EpochTime.ToUtcDateTime((long) jsonData);
            }

            // HashSet is checked before arrays and object mapping. Elements are parsed one by one
            // and copied into a typed array. That array is passed to the HashSet<T> constructor
            // that takes a collection, so equal elements collapse into one.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(HashSet<>))
            {
                var elements = new List<JsonData>();
                foreach (var j in jsonData)
                {
                    elements.Add((JsonData) j);
                }

                var elementType = t.GenericTypeArguments[0];
                var set = elements.Select(x => ExtractValueFromJsonDataNoException(x, elementType)).ToList();

                var setArray = Array.CreateInstance(elementType, set.Count);
                for (var i = 0; i < set.Count; i++)
                {
                    setArray.SetValue(set[i], i);
                }

                return Activator.CreateInstance(typeof(HashSet<>).MakeGenericType(elementType), setArray);
            }

            if (t.IsArray)
            {
                var elementType = t.GetElementType();
                // The array length follows the JSON count, and each slot is filled through the
                // non-throwing path.
                var arr = Array.CreateInstance(elementType, jsonData.Count);
                for (var i = 0; i < jsonData.Count; i++)
                {
                    arr.SetValue(ExtractValueFromJsonDataNoException(jsonData[i], elementType), i);
                }

                return arr;
            }

            if (t.IsEnum)
            {
                // Enums are matched by string, not by number. The bind name is the member's
                // CommField key or, lacking one, its own name. E.g. with [CommField("none")] on a
                // member None, the input "none" maps to None while "None" finds no match.
                var str = (string) ExtractValueFromJsonDataNoException(jsonData, typeof(string));
                var infos = _bindInfoCache.GetBindInfos(t, true, System.Reflection.BindingFlags.Static |
                                                                 System.Reflection.BindingFlags.Public);
                foreach (var (field, info) in infos)
                {
                    if (info.GetBindName() == str)
                    {
                        // The member's raw constant is converted back to the enum type.
                        return Enum.ToObject(t, field.GetRawConstantValue());
                    }
                }

                Logger?.LogWarning($"[Parser][Fail] can not found enum field info: {t} - {str}");
                // No match returns null. TryParse reports that as failure, and MappingMap falls
                // back to the member's default.
                return null;
            }

            if (t == typeof(Guid))
            {
                return new Guid((string) jsonData);
            }

            if (t.IsValueTupleType(false))
            {
                return MappingTuple(jsonData, t);
            }

            // Anything not handled above is mapped as an object from a JSON object.
            return MappingMap(jsonData, t);
        }

        private object MappingMap(JsonData jsonData, Type type)
        {
            // Object mapping needs a JSON object; an array or scalar throws a ParseErrorException
            // with no field name.
            if (!jsonData.IsObject)
            {
                throw new ParseErrorException(null, type, jsonData.ToJson(), "input json struct is not an Object!");
            }

            // Needs a parameterless constructor or a struct. Members not assigned below keep the
            // values the constructor gave them.
            var obj = Activator.CreateInstance(type);

            // Auto-binding is on, so every public instance field and property takes part, keyed by
            // its CommField key or its own name.
            var infos = _bindInfoCache.GetBindInfos(type, true,
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            foreach (var (field, info) in infos)
            {
                var fieldName = info.GetBindName();
                var defaultValue = info.GetDefaultValue();
                // A missing key or a JSON null leaves the attribute's fallback in place.
                if (jsonData.TryGetValue(fieldName, out var ret) && ret != null)
                {
                    try
                    {
                        // A null parse result, such as an unmatched enum name, also falls back.
                        // E.g. GameActionItemSeed with "game-action/scene" absent or unknown gets
                        // StoredGameActionScene.None.
                        defaultValue = ExtractValueFromJsonData(ret, field.ValueType) ?? defaultValue;
                    }
                    catch (Exception e)
                    {
                        // A member's failure is logged with its key and target type and does not
                        // stop the rest of the object from being mapped.
                        LogError(new ParseErrorException(fieldName, field.ValueType, jsonData.ToJson(), e.Message));
                    }
                }

                // Nothing is written when both the parse result and the fallback are null, so such
                // members keep their constructor values.
                if (defaultValue != null)
                {
                    field.SetValue(obj, defaultValue);
                }
            }

            return obj;
        }

        private object MappingTuple(JsonData jsonData, Type type)
        {
            // Tuples come from JSON arrays with one element per item, e.g. [3, "a"] for (int,
            // string).
            if (!jsonData.IsArray)
            {
                throw new ParseErrorException(null, type, jsonData.ToJson(),
                    "can not parse to tuple, input is not array: type");
            }

            var itemTypes = type.GetGenericArguments();

            // The counts must match exactly: a three-element array for a two-item tuple throws.
            if (itemTypes.Length != jsonData.Count)
            {
                throw new ParseErrorException(null, type, jsonData.ToJson(),
                    $"can not parse to tuple, count mismatch! input count:{jsonData.Count}, tuple count:{itemTypes.Length}");
            }

            var items = new object[jsonData.Count];
            for (var i = 0; i < itemTypes.Length; i++)
            {
                // Each item is parsed through the non-throwing path with its own generic argument
                // type.
                items[i] = ExtractValueFromJsonDataNoException(jsonData[i], itemTypes[i]);
            }

            // Activator selects the tuple constructor whose parameters match the item array.
            return Activator.CreateInstance(type, items);
        }

        private static double ToDouble(JsonData jsonData)
        {
            // Checking int and long first lets integer JSON values convert too, e.g. 3 becomes
            // 3.0. The final cast handles values stored as doubles.
            if (jsonData.IsInt)
            {
                return (int) jsonData;
            }

            if (jsonData.IsLong)
            {
                return (long) jsonData;
            }

            return (double) jsonData;
        }

        private void LogError(Exception exception)
        {
            // Nothing is logged when no Logger is set.
            Logger?.LogError($"[Parser][Fail] error:{exception}");
        }

        #endregion

        /// <summary>
        /// Optional: every log call is null-conditional, so leaving it unset only suppresses
        /// output.
        /// </summary>
        public ILogger Logger { get; set; }
    }
}
