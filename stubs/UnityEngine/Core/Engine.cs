// The host side of the engine stand-in: boots, runs frames (lifecycle, coroutines, destroys, scene loads), sets input and screen state, resets. Nothing in src/ calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> assets = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly HashSet<Component> awoken = new HashSet<Component>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static bool booted;
        static readonly string ownFolder = Path.Combine(Path.GetTempPath(), "game-engine-" + Environment.ProcessId);

        /// <summary>Raised once a frame after coroutines and before LateUpdate (tweens and other non-component work).</summary>
        internal static event System.Action Ticking;
        /// <summary>Raised by Reset: stand-ins clear their static state.</summary>
        internal static event System.Action Resetting;

        /// <summary>Root folder for files (persistent data, streaming assets, resources, bundles): by default this process's own under the temp folder, emptied by Reset.</summary>
        public static string DataFolder { get; set; } = ownFolder;

        /// <summary>Calls every [RuntimeInitializeOnLoadMethod] method of the game once.</summary>
        public static void Boot()
        {
            if (booted)
            {
                return;
            }
            booted = true;
            // Unity runs each such method at the point its RuntimeInitializeLoadType names, around
            // the first scene load. Here all of them are called together, in the order reflection
            // lists them, and only when the host calls Boot.
            foreach (MethodInfo m in typeof(Engine).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)))
            {
                m.Invoke(null, null);
            }
        }

        /// <summary>Runs one frame of dt seconds (unscaled).</summary>
        public static void Frame(float dt = 1f / 60f)
        {
            Time.Advance(dt);
            foreach (Component c in Live())
            {
                if (!started.Contains(c) && Ready(c))
                {
                    started.Add(c);
                    if (Call(c, "Start") is IEnumerator routine && c is MonoBehaviour mb)
                    {
                        StartCoroutine(mb, routine);
                    }
                }
            }
            // FixedUpdate runs exactly once per Frame here, whatever dt is. Unity calls it zero or
            // more times a frame to keep a fixed timestep.
            CallAll("FixedUpdate");
            CallAll("Update");
            RunCoroutines(false);
            Ticking?.Invoke();
            CallAll("LateUpdate");
            Event.Pass(() => CallAll("OnGUI"));
            RunCoroutines(true);
            Input.EndFrame();
            foreach (var d in pendingDestroys.Where(d => d.Value <= Time.time).ToList())
            {
                pendingDestroys.Remove(d);
                DestroyNow(d.Key);
            }
            SceneManagement.SceneManager.ProcessPending();
        }

        public static void Frames(int count, float dt = 1f / 60f)
        {
            for (int i = 0; i < count; i++)
            {
                Frame(dt);
            }
        }

        /// <summary>Runs frames until the condition holds; false if it still doesn't after maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3600, float dt = 1f / 60f)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                Frame(dt);
            }
            return condition();
        }

        public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
        public static void SetMouse(Vector3 position) { Input.mousePosition = position; }
        public static void SetMouseButton(int button, bool down) { Input.SetKey(KeyCode.Mouse0 + button, down); }
        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
        public static void SetResolutions(params Resolution[] modes) { Screen.modes = modes; }
        /// <summary>The refresh rate the game last asked of Screen.SetResolution.</summary>
        public static int RefreshRate { get { return Screen.refreshRate; } }

        /// <summary>Animation data that scenes would hold: a clip, a controller with one state per clip, a behaviour on a state.</summary>
        public static AnimationClip Clip(string name, float length, bool loop = false) { return AnimationClip.Make(name, length, loop); }
        public static RuntimeAnimatorController AnimatorController(string name, params AnimationClip[] states) { return RuntimeAnimatorController.Make(name, states); }
        public static void AddStateBehaviour(RuntimeAnimatorController controller, string state, StateMachineBehaviour behaviour) { controller.AddBehaviour(state, behaviour); }

        /// <summary>Rewired's input: a joystick connects and becomes the last active controller.</summary>
        public static Rewired.Joystick ConnectJoystick(string name, Guid hardwareTypeGuid) { return Rewired.ReInput.Host.ConnectJoystick(name, hardwareTypeGuid); }
        /// <summary>Rewired's input: an action's button is pressed or let go, from a controller of the given type (a press makes it the last active).</summary>
        public static void SetAction(string actionName, bool pressed, Rewired.ControllerType source = Rewired.ControllerType.Joystick) { Rewired.ReInput.Host.SetButton(actionName, pressed, source); }
        /// <summary>Rewired's input: an action's axis moves, from a controller of the given type (a move makes it the last active).</summary>
        public static void SetActionAxis(string actionName, float value, Rewired.ControllerType source = Rewired.ControllerType.Joystick) { Rewired.ReInput.Host.SetAxis(actionName, value, source); }
        /// <summary>The platform's progress of an achievement (0 when locked or never set).</summary>
        public static int AchievementProgress(string id) { return DrariRel.Platform.SDK.GetAchievementProgress((DrariRel.FurySDK.AchievementID)id); }
        /// <summary>Sets a PowerTools sprite node's offset from the pivot in sprite pixels, as the playing clip's curves would.</summary>
        public static void SetSpriteAnimNode(PowerTools.SpriteAnimNodes nodes, int nodeId, Vector2 position) { nodes.SetPositionRaw(nodeId, position); }

        /// <summary>Makes Resources.Load give the object at the path: a prefab or asset that the host builds. A GameObject leaves the scene with its children, as a prefab is not in it.</summary>
        public static void AddResource(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                objects.RemoveAll(g => g.transform.IsChildOf(go.transform));
            }
            resources[path] = asset;
        }

        /// <summary>Destroys everything and clears every static state, for the next test.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                DestroyNow(go);
            }
            objects.Clear();
            // What was made or loaded at run time (assets, bundles) is gone when the game stops.
            foreach (Object asset in assets)
            {
                asset.destroyed = true;
            }
            assets.Clear();
            resources.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            awoken.Clear();
            started.Clear();
            Time.Reset();
            Input.Reset();
            Cursor.visible = true;
            Screen.width = 1920;
            Screen.height = 1080;
            Screen.modes = null;
            Screen.refreshRate = 0;
            SceneManagement.SceneManager.Reset();
            Resetting?.Invoke();
            DataFolder = ownFolder;
            if (Directory.Exists(DataFolder))
            {
                Directory.Delete(DataFolder, true);
            }
            booted = false;
        }

        static IEnumerable<Component> Live()
        {
            return objects.ToArray().Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.ToArray());
        }

        static bool Ready(Component c)
        {
            return !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        static void CallAll(string method)
        {
            foreach (Component c in Live())
            {
                if (Ready(c) && started.Contains(c))
                {
                    Call(c, method);
                }
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract)
                        .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                }
                methods[(type, name)] = found;
            }
            return found;
        }

        /// <summary>Calls a lifecycle method or message by name, as Unity does; returns its result.</summary>
        internal static object Call(object target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Awaken(Component c)
        {
            if (awoken.Add(c))
            {
                Call(c, "Awake");
            }
        }

        internal static void ChangeActive(GameObject go, bool nowActive)
        {
            foreach (Transform t in go.transform.Descendants(true).ToList())
            {
                GameObject g = t.gameObject;
                if (g != go && !g.activeSelf)
                {
                    continue;
                }
                foreach (Component c in g.components.ToArray())
                {
                    if (nowActive)
                    {
                        Awaken(c);
                    }
                    if (c is Behaviour b && b.enabled && !c.destroyed)
                    {
                        Call(c, nowActive ? "OnEnable" : "OnDisable");
                    }
                    if (!nowActive)
                    {
                        StopCoroutines(r => r.owner == c);
                    }
                }
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (!(obj is null))
            {
                pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    DestroyComponent(c, go.activeInHierarchy);
                }
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else
            {
                Call(obj, "OnDisable");
                Call(obj, "OnDestroy");
                obj.destroyed = true;
                assets.Remove(obj);
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed)
            {
                return;
            }
            if (active && c is Behaviour b && b.enabled)
            {
                Call(c, "OnDisable");
            }
            if (awoken.Contains(c))
            {
                Call(c, "OnDestroy");
            }
            StopCoroutines(r => r.owner == c);
            c.destroyed = true;
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation = null)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)CopyFields(so, new Dictionary<object, object>());
                assets.Add(copy);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            clone.transform.SetParent(parent, false);
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            else if (worldPositionStays)
            {
                clone.transform.position = source.transform.position;
            }
            foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform)).ToList())
            {
                RemapFields(c, map);
            }
            if (clone.activeInHierarchy)
            {
                ChangeActive(clone, true);
            }
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.active = source.activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            CopyInto(source.transform, go.transform);
            foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var copy = (Component)CopyFields(c, map);
                copy.gameObject = go;
                go.components.Add(copy);
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        static void CopyInto(Transform from, Transform to)
        {
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform a && to is RectTransform b)
            {
                b.anchorMin = a.anchorMin;
                b.anchorMax = a.anchorMax;
                b.pivot = a.pivot;
                b.sizeDelta = a.sizeDelta;
                b.anchoredPosition3D = a.anchoredPosition3D;
            }
            else
            {
                to.localPosition = from.localPosition;
            }
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object CopyFields(object source, Dictionary<object, object> map)
        {
            // MemberwiseClone copies every instance field, including private and [NonSerialized]
            // ones. Unity's Instantiate copies only serialized fields and leaves the others as the
            // new object's constructor sets them.
            var copy = (Object)memberwiseClone.Invoke(source, null);
            copy.instanceID = ++Object.nextID;
            map[source] = copy;
            return copy;
        }

        // Serializable plain classes (UnityEvents, data records) are copied, as Unity's serialization copies them.
        static bool IsSerializableData(object value)
        {
            Type t = value.GetType();
            return t.IsClass && t.IsSerializable && !(value is Object) && !(value is string) && !(value is Delegate) && !(value is IList);
        }

        static void RemapFields(object target, Dictionary<object, object> map, int depth = 0)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(target);
                    if (value != null && map.TryGetValue(value, out object mapped))
                    {
                        f.SetValue(target, mapped);
                    }
                    else if (value != null && depth < 8 && IsSerializableData(value))
                    {
                        object copy = memberwiseClone.Invoke(value, null);
                        RemapFields(copy, map, depth + 1);
                        f.SetValue(target, copy);
                    }
                    else if (value is IList list && !(value is Array a && a.Rank > 1) && !f.FieldType.IsValueType)
                    {
                        IList copy = value is Array arr ? (IList)arr.Clone() : (IList)Activator.CreateInstance(value.GetType(), value);
                        for (int i = 0; i < copy.Count; i++)
                        {
                            if (copy[i] != null && map.TryGetValue(copy[i], out object m))
                            {
                                copy[i] = m;
                            }
                        }
                        f.SetValue(target, copy);
                    }
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines.Where(c => which(c)).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!co.done && (co.current is WaitForEndOfFrame) == endOfFrame && !Waiting(co))
                {
                    Step(co);
                }
            }
        }

        static bool Waiting(Coroutine co)
        {
            switch (co.current)
            {
                case WaitForSeconds w: return Time.time < co.since + w.seconds;
                case WaitForSecondsRealtime w: return Time.unscaledTime < co.since + w.waitTime;
                case CustomYieldInstruction c: return c.keepWaiting;
                case Coroutine c: return !c.done;
                case WaitForEndOfFrame _: return false;
                default: return false;
            }
        }

        static void Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                if (co.owner.destroyed)
                {
                    break;
                }
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    co.stack.Clear();
                    break;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.current = y;
                co.since = y is WaitForSecondsRealtime ? Time.unscaledTime : Time.time;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            // deltaTime is dt times timeScale with no cap. Unity limits it by
            // Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public partial class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object current;
        internal float since;
        internal bool done;
    }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public partial class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        readonly float until;
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.unscaledTime + time; }
        public override bool keepWaiting { get { return Time.unscaledTime < until; } }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public partial struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "Boot" };
        static string pending;

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() { return active; }
        /// <summary>
        /// Any name is accepted and the mode is ignored, and the load happens at the end of the
        /// current Engine.Frame. Unity logs an error for a scene not in the build and also supports
        /// additive loading.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { pending = sceneName; }

        internal static void ProcessPending()
        {
            if (pending == null)
            {
                return;
            }
            string name = pending;
            pending = null;
            foreach (GameObject go in Engine.objects.Where(g => g.transform.parent == null && !g.dontDestroy).ToList())
            {
                Engine.DestroyNow(go);
            }
            Scene old = active;
            // buildIndex only counts loads up from the Boot scene's 0. In Unity it is the scene's
            // place in the build settings.
            active = new Scene { name = name, buildIndex = old.buildIndex + 1 };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
            activeSceneChanged?.Invoke(old, active);
        }

        internal static void Reset()
        {
            active = new Scene { name = "Boot" };
            pending = null;
            sceneLoaded = null;
            activeSceneChanged = null;
        }
    }
}
