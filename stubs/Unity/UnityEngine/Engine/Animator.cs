// Stand-in for Unity's Animator (headless engine stand-in): parameters are kept per instance and
// read back, Play/CrossFade set the current state (its length is that of the controller's clip of
// the same name, 0 when there is none). There is no state-machine data, so triggers stay set until
// reset, and state behaviours hear OnStateEnter on the next frame after Play/CrossFade enters a state
// (once, for the last state entered).
using System;
using System.Collections.Generic;
using System.Text;
using UnityStandIn;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private const string BaseLayer = "Base Layer.";

        // Runtime state: readonly or [NonSerialized] so a copy made by Instantiate starts fresh.
        private readonly Dictionary<string, AnimatorControllerParameter> parameterInfo = new Dictionary<string, AnimatorControllerParameter>();
        private readonly List<string> parameterOrder = new List<string>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        [NonSerialized] private string currentState = "";
        [NonSerialized] private float stateStartTime;
        [NonSerialized] private float stateStartNormalized;
        [NonSerialized] private bool stopped;
        [NonSerialized] private int entries;

        private RuntimeAnimatorController controller;
        private float playbackSpeed = 1f;
        private AnimatorCullingMode culling;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                if (ReferenceEquals(controller, value))
                    return;
                controller = value;
                Rebind();
            }
        }

        public float speed
        {
            get { return playbackSpeed; }
            set { playbackSpeed = value; }
        }

        public AnimatorCullingMode cullingMode
        {
            get { return culling; }
            set { culling = value; }
        }

        /// <summary>The parameters this animator has been given, in the order they were first set.</summary>
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var list = new AnimatorControllerParameter[parameterOrder.Count];
                for (var i = 0; i < list.Length; i++)
                {
                    var p = parameterInfo[parameterOrder[i]];
                    list[i] = new AnimatorControllerParameter
                    {
                        name = p.name,
                        type = p.type,
                        defaultBool = p.defaultBool,
                        defaultFloat = p.defaultFloat,
                        defaultInt = p.defaultInt
                    };
                }
                return list;
            }
        }

        public int parameterCount { get { return parameterOrder.Count; } }

        private void Declare(string name, AnimatorControllerParameterType type)
        {
            AnimatorControllerParameter p;
            if (parameterInfo.TryGetValue(name, out p))
            {
                p.type = type;
                return;
            }
            parameterInfo[name] = new AnimatorControllerParameter { name = name, type = type };
            parameterOrder.Add(name);
        }

        public void SetFloat(string name, float value)
        {
            Declare(name, AnimatorControllerParameterType.Float);
            floats[name] = value;
        }

        /// <summary>
        /// A name that was never set gives 0 here (false for GetBool), because parameters come only
        /// from Set calls. Unity takes its parameters from the controller and warns that such a
        /// parameter does not exist.
        /// </summary>
        public float GetFloat(string name)
        {
            float v;
            return floats.TryGetValue(name, out v) ? v : 0f;
        }

        public void SetInteger(string name, int value)
        {
            Declare(name, AnimatorControllerParameterType.Int);
            ints[name] = value;
        }

        public int GetInteger(string name)
        {
            int v;
            return ints.TryGetValue(name, out v) ? v : 0;
        }

        public void SetBool(string name, bool value)
        {
            Declare(name, AnimatorControllerParameterType.Bool);
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool v;
            return bools.TryGetValue(name, out v) && v;
        }

        public void SetTrigger(string name)
        {
            Declare(name, AnimatorControllerParameterType.Trigger);
            bools[name] = true;
        }

        public void ResetTrigger(string name)
        {
            Declare(name, AnimatorControllerParameterType.Trigger);
            bools[name] = false;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            EnterState(stateName, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
        }

        /// <summary>
        /// The transition duration and the layer are ignored, so the state changes at once, whereas
        /// Unity blends into it over the duration.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            EnterState(stateName, float.IsNegativeInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset);
        }

        /// <summary>Stops playback (Unity's obsolete Animator.Stop); Play starts it again.</summary>
        public void Stop() { stopped = true; }

        /// <summary>Back to the start: every parameter at its default, no current state.</summary>
        public void Rebind()
        {
            floats.Clear();
            ints.Clear();
            bools.Clear();
            currentState = "";
            stateStartTime = Time.time;
            stateStartNormalized = 0f;
        }

        /// <summary>
        /// layerIndex is ignored, loop is always false and tagHash is always 0, whereas Unity reads
        /// all three from the state on that layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var length = ClipLength(currentState);
            var elapsed = stopped ? 0f : (Time.time - stateStartTime) * playbackSpeed;
            return new AnimatorStateInfo
            {
                m_FullPath = StringToHash(BaseLayer + currentState),
                m_Name = StringToHash(currentState),
                m_Tag = 0,
                m_Length = length,
                m_NormalizedTime = length > 0f ? stateStartNormalized + elapsed / length : stateStartNormalized,
                m_Speed = playbackSpeed,
                m_Loop = false
            };
        }

        /// <summary>The controller's behaviour of type T; the stand-in's controller holds one of each type asked for.</summary>
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            // A behaviour of type T is made and kept when none exists yet, whereas Unity returns
            // only behaviours placed on the controller's states, and null otherwise.
            if (controller == null)
                return null;
            foreach (var b in behaviours)
                if (b is T)
                    return (T)b;
            if (typeof(T).IsAbstract)
                return null;
            var made = ScriptableObject.CreateInstance<T>();
            behaviours.Add(made);
            return made;
        }

        public static int StringToHash(string name)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (var k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        private float ClipLength(string state)
        {
            if (controller == null || string.IsNullOrEmpty(state))
                return 0f;
            foreach (var clip in controller.animationClips)
                if (clip != null && clip.name == state)
                    return clip.length;
            return 0f;
        }

        private void EnterState(string stateName, float normalizedTime)
        {
            stopped = false;
            currentState = stateName ?? "";
            stateStartTime = Time.time;
            stateStartNormalized = normalizedTime;
            var entry = ++entries;
            if (behaviours.Count == 0)
                return;
            Engine.Post(() =>
            {
                if (this == null || !isActiveAndEnabled || entries != entry)
                    return;
                var info = GetCurrentAnimatorStateInfo(0);
                foreach (var b in behaviours.ToArray())
                    if (b != null)
                        b.OnStateEnter(this, info, 0);
            });
        }
    }
}
