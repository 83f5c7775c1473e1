using System;
using UnityEngine;

namespace Components.EditorExtension
{
    /// <summary>
    /// The label the editor shows for a field instead of its name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class ShowAsAttribute : PropertyAttribute
    {
        public string Label { get; private set; }

        public ShowAsAttribute(string label)
        {
            Label = label;
        }
    }
}
