// Stand-in for Unity's AnimatorStateInfo (headless engine stand-in): the state an Animator is in,
// by name hash, with its clip's length and the time played.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_FullPath;
        internal int m_Name;
        internal int m_Tag;
        internal float m_Length;
        internal float m_NormalizedTime;
        internal float m_Speed;
        internal bool m_Loop;

        public int fullPathHash { get { return m_FullPath; } }

        public int shortNameHash { get { return m_Name; } }

        public int tagHash { get { return m_Tag; } }

        public float length { get { return m_Length; } }

        public float normalizedTime { get { return m_NormalizedTime; } }

        public float speed { get { return m_Speed; } }

        public bool loop { get { return m_Loop; } }

        public bool IsName(string name)
        {
            var hash = Animator.StringToHash(name);
            return hash == m_FullPath || hash == m_Name;
        }

        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }
    }
}
