using System;

namespace Components.Attributes
{
    /// <summary>
    /// A serialized reference that may be left empty (on a class: all its references): the
    /// reference checks skip it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = false)]
    public class AllowNoneAttribute : Attribute
    {
    }
}
