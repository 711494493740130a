// Stand-in for Unity's ContextMenu attribute (headless engine stand-in).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }

        public ContextMenu(string itemName, bool isValidateFunction) { }
    }
}
