using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Components
{
    /// <summary>
    /// A method chosen in the inspector, kept as names Unity can serialize: its declaring type,
    /// its name and its parameter types. MethodInfo finds the method again (null when it is gone).
    /// </summary>
    [Serializable]
    public class SerializedMethodInfo
    {
        [SerializeField] private string typeName;
        [SerializeField] private string methodName;
        [SerializeField] private string[] parameterTypeNames;

        public SerializedMethodInfo(MethodInfo methodInfo)
        {
            typeName = methodInfo.DeclaringType.AssemblyQualifiedName;
            methodName = methodInfo.Name;
            parameterTypeNames = methodInfo.GetParameters()
                .Select(p => p.ParameterType.AssemblyQualifiedName).ToArray();
        }

        public MethodInfo MethodInfo
        {
            get
            {
                var type = string.IsNullOrEmpty(typeName) ? null : Type.GetType(typeName);
                if (type == null)
                {
                    return null;
                }
                var types = (parameterTypeNames ?? new string[0]).Select(Type.GetType).ToArray();
                if (types.Any(t => t == null))
                {
                    return null;
                }
                return type.GetMethod(methodName,
                    BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic,
                    null, types, null);
            }
        }
    }
}
