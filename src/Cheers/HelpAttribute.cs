using System;
using UnityEngine;

namespace Cheers
{
    /// <summary>
    /// A help text the editor shows above a field, folded unless IsExpanded.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class, AllowMultiple = false)]
    public class HelpAttribute : PropertyAttribute
    {
        public string Text { get; private set; }

        public bool IsExpanded { get; set; }

        public HelpAttribute(string text)
        {
            Text = text;
        }
    }
}
