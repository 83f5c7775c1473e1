using System;

namespace Components.Attributes
{
    /// <summary>
    /// A serialized reference that may be left empty: the reference checks skip it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class AllowNoneAttribute : Attribute
    {
    }
}
