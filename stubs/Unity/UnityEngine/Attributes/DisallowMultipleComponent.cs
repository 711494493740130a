// Stand-in for Unity's DisallowMultipleComponent attribute (headless engine stand-in).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }
}
