/*
 * Turns a type's fields and properties into pairs of an accessor object and a binding description,
 * which Parser uses to read and write members by JSON key. Each member gives at most one pair. The
 * pair uses its first attribute implementing IBindInfo, such as CommFieldAttribute. If no such
 * attribute exists and auto-binding is on, it uses a generated binding named after the member.
 * Fields are yielded before properties, and private adapter classes put FieldInfo and PropertyInfo
 * behind IMemberUpdater.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Nornerio.Bamboo.Parsers
{
    public static class BindInfoHelper
    {
        /// <summary>
        /// This is a lazy iterator, so nothing is reflected until it is enumerated, which is why
        /// BindInfoCache materializes it. A null type yields an empty sequence.
        /// </summary>
        public static IEnumerable<(IMemberUpdater field, IBindInfo info)> GetBindInfos(Type type, bool autoBindInfo,
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public)
        {
            if (type == null)
            {
                yield break;
            }

            // 解析字段
            var fields = type.GetFields(flags);
            foreach (var fieldInfo in fields)
            {
                var customAttributes = fieldInfo.GetCustomAttributes(typeof(IBindInfo), true);
                IBindInfo customAttribute = null;
                // With no IBindInfo attribute, the member is skipped unless auto-binding is on. In
                // that case it binds under its own name with no fallback value.
                if (customAttributes.Length == 0)
                {
                    if (!autoBindInfo)
                    {
                        continue;
                    }

                    customAttribute = new MemberNameBindInfo() {MemberName = fieldInfo.Name};
                }
                else
                {
                    // Only the first matching attribute is used when several are present. The
                    // as-cast and the null check below drop anything that is not an IBindInfo.
                    customAttribute = customAttributes[0] as IBindInfo;
                }

                if (customAttribute != null)
                {
                    yield return (new FieldUpdater(fieldInfo), customAttribute);
                }
            }

            // 解析属性
            var properties = type.GetProperties(flags);
            // Properties follow the same rules as the field loop, and PropertyUpdater gives them
            // the same read/write interface.
            foreach (var propertyInfo in properties)
            {
                var customAttributes = propertyInfo.GetCustomAttributes(typeof(IBindInfo), true);
                IBindInfo customAttribute = null;
                if (customAttributes.Length == 0)
                {
                    if (!autoBindInfo)
                    {
                        continue;
                    }

                    customAttribute = new MemberNameBindInfo() {MemberName = propertyInfo.Name};
                }
                else
                {
                    customAttribute = customAttributes[0] as IBindInfo;
                }

                if (customAttribute != null)
                {
                    yield return (new PropertyUpdater(propertyInfo), customAttribute);
                }
            }
        }

        /// <summary>
        /// Adapts FieldInfo to IMemberUpdater. Its GetRawConstantValue is how Parser reads enum
        /// members, which reflection exposes as public static fields.
        /// </summary>
        private class FieldUpdater : IMemberUpdater

        {
            private FieldInfo _fieldInfo;

            public FieldUpdater(FieldInfo fieldInfo)
            {
                _fieldInfo = fieldInfo;
            }

            public void SetValue(object obj, object value)
            {
                _fieldInfo.SetValue(obj, value);
            }

            public object GetValue(object obj)
            {
                return _fieldInfo.GetValue(obj);
            }

            public object GetRawConstantValue()
            {
                return _fieldInfo.GetRawConstantValue();
            }

            public Type ValueType => _fieldInfo.FieldType;
        }

        /// <summary>
        /// Property counterpart of FieldUpdater: reads and writes go through the property's
        /// accessors, and ValueType reports the property type.
        /// </summary>
        private class PropertyUpdater : IMemberUpdater

        {
            private PropertyInfo _propInfo;

            public PropertyUpdater(PropertyInfo propertyInfo)
            {
                _propInfo = propertyInfo;
            }

            public void SetValue(object obj, object value)
            {
                _propInfo.SetValue(obj, value);
            }

            public object GetValue(object obj)
            {
                return _propInfo.GetValue(obj);
            }

            public object GetRawConstantValue()
            {
                return _propInfo.GetRawConstantValue();
            }

            public Type ValueType => _propInfo.PropertyType;
        }

        /// <summary>
        /// Binding generated for unattributed members under auto-binding. The JSON key is the
        /// member name and the fallback is null, so MappingMap leaves the member untouched when the
        /// key is absent.
        /// </summary>
        private class MemberNameBindInfo : IBindInfo
        {
            public string MemberName { get; set; }

            public string GetBindName()
            {
                return MemberName;
            }

            public object GetDefaultValue()
            {
                return null;
            }
        }
    }
}
