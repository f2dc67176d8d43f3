// Stand-in for Unity's Animator, AnimatorStateInfo, AnimatorClipInfo, RuntimeAnimatorController, StateMachineBehaviour, AnimationClip and AnimationEvent (engine stand-in; see README).
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.Animations;

namespace UnityEngine
{
    public partial class AnimationEvent
    {
        public string functionName = "";
        public float time;
        public string stringParameter = "";
        public int intParameter;
        public float floatParameter;
        public Object objectReferenceParameter;
    }

    // Length and looping come from the clip's curves in Unity; here the host sets them (internal, through Engine).
    public partial class AnimationClip : Object
    {
        List<AnimationEvent> clipEvents = new List<AnimationEvent>();

        public float length { get; internal set; }
        public bool isLooping { get; internal set; }

        public AnimationEvent[] events { get { return clipEvents.ToArray(); } set { clipEvents = new List<AnimationEvent>(value ?? new AnimationEvent[0]); } }

        internal static AnimationClip Make(string name, float length, bool loop) { return new AnimationClip { name = name, length = length, isLooping = loop }; }
    }

    // Stand-in data: one layer whose states are the clips (by name) and the states given behaviours; the first is the default.
    public partial class RuntimeAnimatorController : Object
    {
        internal readonly Dictionary<string, List<StateMachineBehaviour>> stateBehaviours = new Dictionary<string, List<StateMachineBehaviour>>();

        public AnimationClip[] animationClips { get; internal set; } = new AnimationClip[0];

        internal IEnumerable<string> States { get { return animationClips.Where(c => c != null).Select(c => c.name).Concat(stateBehaviours.Keys).Distinct(); } }

        internal static RuntimeAnimatorController Make(string name, AnimationClip[] states)
        {
            return new RuntimeAnimatorController { name = name, animationClips = (AnimationClip[])(states ?? new AnimationClip[0]).Clone() };
        }

        // Attaches a behaviour to a state (a state without a clip lasts one second).
        internal void AddBehaviour(string state, StateMachineBehaviour behaviour)
        {
            if (!stateBehaviours.TryGetValue(state, out var list))
            {
                stateBehaviours[state] = list = new List<StateMachineBehaviour>();
            }
            list.Add(behaviour);
        }
    }

    public abstract partial class StateMachineBehaviour : ScriptableObject
    {
        /// <summary>
        /// Unity's class also has OnStateMachineExit, OnStateMove and OnStateIK, which are absent
        /// here.
        /// </summary>
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash, AnimatorControllerPlayable controller) { }
    }

    public partial struct AnimatorStateInfo
    {
        internal string stateName;

        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public int shortNameHash { get { return Animator.StringToHash(stateName ?? ""); } }
        public int fullPathHash { get { return Animator.StringToHash("Base Layer." + stateName); } }

        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return stateName != null && (h == shortNameHash || h == fullPathHash);
        }
    }

    public partial struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    // One layer. Play and a trigger named after a state change the state; time runs by Time.deltaTime * speed each frame.
    public partial class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        string state;
        float stateTime;
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly HashSet<int> triggers = new HashSet<int>();

        // Enabled animators on active objects advance after Update, before LateUpdate, as in Unity.
        static Animator()
        {
            Engine.Ticking += () =>
            {
                foreach (Animator a in FindObjectsOfType<Animator>())
                {
                    a.Step(Time.deltaTime * a.speed);
                }
            };
        }

        public float speed { get; set; } = 1f;
        /// <summary>
        /// This value is only stored: clip events are never called here, whatever it holds, while
        /// Unity calls each AnimationEvent's function as playback passes its time.
        /// </summary>
        public bool fireEvents { get; set; } = true;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                if (!ReferenceEquals(controller, value))
                {
                    controller = value;
                    state = null;
                    stateTime = 0f;
                }
            }
        }

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return (int)~crc;
        }

        string FindState(int hash)
        {
            return controller == null ? null : controller.States.FirstOrDefault(n => StringToHash(n) == hash || StringToHash("Base Layer." + n) == hash);
        }

        AnimationClip Clip(string name) { return controller?.animationClips.FirstOrDefault(c => c != null && c.name == name); }

        float Length(string name)
        {
            AnimationClip c = Clip(name);
            return c != null && c.length > 0f ? c.length : 1f;
        }

        IEnumerable<StateMachineBehaviour> Behaviours(string name)
        {
            return controller != null && controller.stateBehaviours.TryGetValue(name, out var list) ? list.Where(b => b != null).ToList() : Enumerable.Empty<StateMachineBehaviour>();
        }

        void EnsureState()
        {
            if (state == null && controller != null)
            {
                string first = controller.States.FirstOrDefault();
                if (first != null)
                {
                    Enter(first, 0f);
                }
            }
        }

        void Enter(string name, float time)
        {
            if (state != null)
            {
                AnimatorStateInfo old = GetCurrentAnimatorStateInfo(0);
                foreach (StateMachineBehaviour b in Behaviours(state))
                {
                    b.OnStateExit(this, old, 0);
                }
            }
            bool fromOther = state != null && state != name;
            state = name;
            stateTime = time;
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in Behaviours(name))
            {
                // Each state stands for its own sub-machine, entered through a transition; the default state is entered directly.
                if (fromOther)
                {
                    b.OnStateMachineEnter(this, info.fullPathHash, default);
                }
                b.OnStateEnter(this, info, 0);
            }
        }

        void Step(float dt)
        {
            EnsureState();
            if (state == null)
            {
                return;
            }
            stateTime += dt;
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in Behaviours(state))
            {
                b.OnStateUpdate(this, info, 0);
            }
            foreach (int t in triggers.ToList())
            {
                string target = FindState(t);
                if (target != null)
                {
                    triggers.Remove(t);
                    Enter(target, 0f);
                    break;
                }
            }
        }

        // The engine calls lifecycle methods by name and reaches this one with 0 each frame: that call is left out,
        // since the frame's step is taken on Engine.Ticking.
        public void Update(float deltaTime)
        {
            // A zero step does nothing here, whereas Unity's Update(0) still evaluates the
            // animator.
            if (deltaTime != 0f)
            {
                Step(deltaTime * speed);
            }
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); }

        // Playing the current state again without a time keeps it running, as in Unity.
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            EnsureState();
            string name = FindState(stateNameHash);
            // An unknown state returns silently here, where Unity logs a warning; the layer
            // argument is ignored as well.
            if (name == null || (name == state && float.IsNegativeInfinity(normalizedTime)))
            {
                return;
            }
            // The change and its OnStateExit and OnStateEnter calls happen at once here; in Unity,
            // Play takes effect on the animator's next update, so the state info reads the old
            // state until then.
            Enter(name, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * Length(name));
        }

        /// <summary>
        /// The layer index is ignored here, unlike Unity, which looks the state up in that layer
        /// only.
        /// </summary>
        public bool HasState(int layerIndex, int stateID) { return FindState(stateID) != null; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureState();
            float len = state == null ? 1f : Length(state);
            return new AnimatorStateInfo { stateName = state, normalizedTime = stateTime / len, length = len };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            EnsureState();
            AnimationClip c = state == null ? null : Clip(state);
            return c == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = c, weight = 1f } };
        }

        /// <summary>
        /// Parameters need not be defined in the controller here: any name is stored, while Unity
        /// logs a warning for a parameter that does not exist.
        /// </summary>
        public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return ints.TryGetValue(id, out int v) ? v : 0; }
        public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return bools.TryGetValue(id, out bool v) ? v : triggers.Contains(id); }
        public void SetTrigger(string name) { triggers.Add(StringToHash(name)); }
        public void ResetTrigger(string name) { triggers.Remove(StringToHash(name)); }
    }
}

namespace UnityEngine.Animations
{
    public partial struct AnimatorControllerPlayable { }
}
