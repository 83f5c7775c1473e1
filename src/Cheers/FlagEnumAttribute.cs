using System;
using UnityEngine;

namespace Cheers
{
    /// <summary>
    /// Shows an enum field as a mask of flags in the editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class FlagEnumAttribute : PropertyAttribute
    {
    }
}
