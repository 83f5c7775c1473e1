using System;
using UnityEngine;

/// <summary>
/// Labels the elements of an array field in the inspector: by the names of an enum type, or by the
/// given names, in element order.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class ArrayLabelAttribute : PropertyAttribute
{
    public string[] Labels { get; private set; }

    public ArrayLabelAttribute(Type enumType)
    {
        Labels = enumType != null && enumType.IsEnum ? Enum.GetNames(enumType) : new string[0];
    }

    public ArrayLabelAttribute(params string[] labels)
    {
        Labels = labels ?? new string[0];
    }
}
