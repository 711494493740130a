// Stand-in for Unity's AndroidJavaClass (headless engine stand-in): a Java class handle on a
// desktop player with no Java VM; its calls return default values.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
