// Stand-in for Unity's ExecuteInEditMode attribute (headless engine stand-in).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
