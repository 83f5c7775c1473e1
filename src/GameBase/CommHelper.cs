/*
 * Maps IResponse and IRequest types to their CommHeader strings, and converts between typed
 * messages and string lists whose element 0 is that header. FetchHeader reads the attribute once
 * per type and stores it in a static dictionary, which ForeachResponse and Assemble then rely on.
 * Outgoing requests are built by Assemble. The Parse overloads turn incoming lists into response
 * objects and leave the field layout to each type's own Parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine.UI;
using GameBase;
using System.Reflection;

namespace GameBase
{
    public static class CommHelper
    {
        /// <summary>
        /// Only types that carry a header are stored here; a type without one goes through
        /// reflection again on every call.
        /// </summary>
        static Dictionary<Type, string> _mapTypeHeaders = new Dictionary<Type, string>();

        public static void ForeachResponse<T>(Action<Type> callback)
        {
            // Only public nested types of T are visited, and only concrete IResponse
            // implementations with a non-empty header reach the callback.
            foreach(var t in typeof(T).GetNestedTypes(BindingFlags.Public))
            {
                if (t.IsInterface || !typeof(IResponse).IsAssignableFrom(t))
                    continue;

                // 过滤掉没有Header定义的结构
                if (string.IsNullOrEmpty(FetchHeader(t)))
                    continue;

                callback(t);
            }
        }

        public static string FetchHeader<T>()
        {
            return FetchHeader(typeof(T));
        }

        public static string FetchHeader(Type type)
        {
            string header;
            if (_mapTypeHeaders.TryGetValue(type, out header))
                return header;

            // Inherit is true, so a header placed on a base class also applies to its subclasses;
            // if several are returned, index 0 is used.
            var header_props = type.GetCustomAttributes(typeof(CommHeaderAttribute), true);
            if (header_props.Length == 0)
                return null;

            header = (header_props[0] as CommHeaderAttribute).header;
            _mapTypeHeaders[type] = header;
            return header;
        }

        public static T Parse<T>(List<string> strList, long ticks) where T : IResponse
        {
            // For a struct T, the default value is created and Parse fills that local copy in
            // place before it is returned.
            T bean = Activator.CreateInstance<T>();

            bean.Parse(strList, ticks);

            return bean;
        }

        public static object Parse(Type type, List<string> strList, long ticks)
        {
            if (!CheckRespType(type))
                return null;

            // A struct comes back boxed; Parse changes that box, which is the object returned.
            var bean = Activator.CreateInstance(type) as IResponse;

            bean.Parse(strList, ticks);

            return bean;
        }


        public static List<string> Assemble(IRequest raw, params object[] dataList)
        {
            var header = FetchHeader(raw.GetType());
            if (header == null)
            {
                DebugWrapper.LogErrorFormat("Request '{0}' doesn't have a CommHeader attribute", raw.GetType().FullName);
                return null;
            }

            return Assemble(header, dataList);
        }

        /// <summary>
        /// Example: Assemble("&lt;h&gt;", 5, "x") yields ["&lt;h&gt;", "5", "x"]. Every data item
        /// must be non-null, because ToString is called on it.
        /// </summary>
        public static List<string> Assemble(string header, params object[] dataList)
        {
            var items = new List<string>();

            items.Add(header);

            items.AddRange(dataList.Select((data) => data.ToString()));

            return items;
        }

        public static bool CheckRespType(Type type)
        {
            if(typeof(IResponse).IsAssignableFrom(type) == false)
            {
                DebugWrapper.LogError("Response type must implements IResponse");
                return false;
            }
            return true;
        }
    }
}
