using System;

namespace Cheers
{
    /// <summary>
    /// Marks a method that the editor shows as a button on its component; Label is the button
    /// text, the method name when none is given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class ClickMeAttribute : Attribute
    {
        public string Label { get; private set; }

        public object[] Args { get; private set; }

        public ClickMeAttribute()
        {
        }

        public ClickMeAttribute(string label, params object[] args)
        {
            Label = label;
            Args = args;
        }
    }
}
