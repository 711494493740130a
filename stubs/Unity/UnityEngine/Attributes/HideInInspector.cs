// Stand-in for Unity's HideInInspector attribute (headless engine stand-in).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class HideInInspector : Attribute
    {
    }
}
