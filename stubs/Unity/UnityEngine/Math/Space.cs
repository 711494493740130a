// Stand-in for Unity's Space enum (headless engine stand-in).
namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }
}
