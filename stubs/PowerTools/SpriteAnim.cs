// Stand-in for PowerTools' SpriteAnim (package stand-in; see README). It plays a clip through the object's Animator, as the
// package does: while a clip plays, the Animator runs a one-clip controller, so its state, normalizedTime and speed are the
// clip's; the clip's events are sent to the object's components (the Animator's own event firing is turned off meanwhile).
using System;
using System.Reflection;
using UnityEngine;

namespace PowerTools
{
    [RequireComponent(typeof(Animator))]
    public partial class SpriteAnim : MonoBehaviour
    {
        [SerializeField] private AnimationClip m_defaultAnim = null;
        private Animator animator;
        private RuntimeAnimatorController clipController;
        private RuntimeAnimatorController defaultController;
        private bool hasDefaultController;
        private AnimationClip clip;
        private float speed = 1f;
        private bool paused;
        private float lastTime;
        private bool fresh;
        private bool started;

        public AnimationClip DefaultAnim
        {
            get { return m_defaultAnim; }
            set { m_defaultAnim = value; }
        }

        public AnimationClip CurrentClip => clip;

        public bool Playing => IsPlaying();

        private Animator Anim => animator != null ? animator : (animator = GetComponent<Animator>());

        // True while the Animator still runs this SpriteAnim's clip (nobody swapped its controller since).
        private bool Driving => clip != null && Anim != null && ReferenceEquals(Anim.runtimeAnimatorController, clipController);

        // Seconds into the clip, from the Animator's state.
        private float ClipTime => Anim.GetCurrentAnimatorStateInfo(0).normalizedTime * Anim.GetCurrentAnimatorStateInfo(0).length;

        public AnimationClip GetCurrentAnimation()
        {
            return clip;
        }

        public void Play(AnimationClip anim, float speed = 1f)
        {
            started = true;
            if (anim == null)
            {
                return;
            }
            Animator a = Anim;
            if (!ReferenceEquals(a.runtimeAnimatorController, clipController) && !hasDefaultController)
            {
                defaultController = a.runtimeAnimatorController;
            }
            clip = anim;
            this.speed = speed;
            paused = false;
            if (clipController == null)
            {
                clipController = new RuntimeAnimatorController { name = "SpriteAnim" };
            }
            clipController.animationClips = new[] { anim };
            a.runtimeAnimatorController = clipController;
            a.fireEvents = false;
            a.speed = speed;
            a.Play(anim.name, 0, 0f);
            lastTime = 0f;
            fresh = true;
        }

        public void PlayDefaultClip()
        {
            Play(m_defaultAnim);
        }

        // Playing until the clip's end, or for as long as it runs if it loops; a paused clip still counts.
        public bool IsPlaying(AnimationClip anim = null)
        {
            if (!Driving || (anim != null && anim != clip))
            {
                return false;
            }
            return clip.isLooping || Anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f;
        }

        public void Pause()
        {
            paused = true;
            if (Driving)
            {
                Anim.speed = 0f;
            }
        }

        public void Resume()
        {
            paused = false;
            if (Driving)
            {
                Anim.speed = speed;
            }
        }

        public void SetSpeed(float speed)
        {
            this.speed = speed;
            if (Driving && !paused)
            {
                Anim.speed = speed;
            }
        }

        public void SetTime(float time)
        {
            if (!Driving)
            {
                return;
            }
            Anim.Play(clip.name, 0, time / Anim.GetCurrentAnimatorStateInfo(0).length);
            lastTime = time;
            fresh = false;
        }

        public void SetNormalizedTime(float normalizedTime)
        {
            if (Driving)
            {
                SetTime(normalizedTime * Anim.GetCurrentAnimatorStateInfo(0).length);
            }
        }

        // Stops the clip and gives the Animator back its default controller.
        public void Deactivate()
        {
            bool driving = Driving;
            clip = null;
            paused = false;
            if (driving)
            {
                Anim.runtimeAnimatorController = defaultController;
                Anim.speed = 1f;
                Anim.fireEvents = true;
            }
        }

        // The controller the Animator gets back when a clip is deactivated.
        public void SetDefaultAnimController(RuntimeAnimatorController controller)
        {
            defaultController = controller;
            hasDefaultController = true;
        }

        public void SetManualSprite(Sprite sprite)
        {
            Deactivate();
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                sr.sprite = sprite;
            }
        }

        private void Start()
        {
            if (!started && m_defaultAnim != null)
            {
                Play(m_defaultAnim);
            }
        }

        // The Animator (added first, by RequireComponent) has advanced this frame: send the events passed since the last frame.
        private void Update()
        {
            if (!Driving)
            {
                return;
            }
            AnimationClip c = clip;
            float now = ClipTime;
            if (!c.isLooping)
            {
                now = Math.Min(now, c.length);
            }
            float from = lastTime;
            bool inclusive = fresh;
            lastTime = now;
            fresh = false;
            FireEvents(c, from, now, inclusive);
        }

        // Fires the clip's events whose time lies in (from, to], or [from, to] on the first frame; a looping clip fires each lap.
        private void FireEvents(AnimationClip c, float from, float to, bool inclusive)
        {
            AnimationEvent[] events = c.events;
            float len = c.length;
            if (events.Length == 0 || to < from || (c.isLooping && len <= 0f))
            {
                return;
            }
            int first = c.isLooping ? (int)Math.Floor(from / len) : 0;
            int last = c.isLooping ? (int)Math.Floor(to / len) : 0;
            for (int k = first; k <= last; k++)
            {
                foreach (AnimationEvent e in events)
                {
                    float at = k * len + e.time;
                    if ((at > from || (inclusive && at == from)) && at <= to)
                    {
                        if (clip != c || !gameObject.activeInHierarchy)
                        {
                            return;
                        }
                        Dispatch(c, e);
                    }
                }
            }
        }

        // Calls the method named by the event on every component of the object, with the event's parameter of the method's type.
        private void Dispatch(AnimationClip c, AnimationEvent e)
        {
            bool received = false;
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name != e.functionName || ps.Length > 1)
                    {
                        continue;
                    }
                    object arg = null;
                    if (ps.Length == 1)
                    {
                        Type pt = ps[0].ParameterType;
                        if (pt == typeof(float)) arg = e.floatParameter;
                        else if (pt == typeof(int)) arg = e.intParameter;
                        else if (pt == typeof(string)) arg = e.stringParameter;
                        else if (pt == typeof(AnimationEvent)) arg = e;
                        else if (typeof(UnityEngine.Object).IsAssignableFrom(pt)) arg = pt.IsInstanceOfType(e.objectReferenceParameter) ? e.objectReferenceParameter : null;
                        else continue;
                    }
                    received = true;
                    try
                    {
                        m.Invoke(mb, ps.Length == 1 ? new[] { arg } : null);
                    }
                    catch (TargetInvocationException ex)
                    {
                        Debug.LogException(ex.InnerException);
                    }
                    break;
                }
            }
            if (!received)
            {
                Debug.LogError("'" + name + "' AnimationEvent '" + e.functionName + "' on animation '" + c.name + "' has no receiver!");
            }
        }
    }
}
