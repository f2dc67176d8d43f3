// Stand-in for Adventure Creator's characters: Char, Player, NPC, their sprite directions, expressions and idle animation state (AC stand-in; see README).
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
    // A character: facing, expressions, and movement to a point or along points at its speed each frame.
    public partial class Char : MonoBehaviour
    {
        public float walkSpeedScale = 2f;
        public float runSpeedScale = 6f;
        public bool isRunning;
        public CharState charState = CharState.Idle;
        public bool lockScale;
        public float spriteScale = 1f;
        public CursorIconBase portraitIcon = new CursorIconBase();
        public List<Expression> expressions = new List<Expression>();
        public SpriteDirectionData spriteDirectionData = new SpriteDirectionData();
        public Transform IdleCollisionChecks;
        public GameObject shadow;
        public AnimEngine animEngine;
        public Animator customAnimator;
        public DetectHotspots hotspotDetector;

        protected Vector3 lookDirection = Vector3.down;
        protected Paths activePath;
        protected readonly List<Vector3> pathNodes = new List<Vector3>();
        protected bool pathfinding;
        protected float moveSpeed;
        protected float moveTime;
        protected Vector3 originalScale = Vector3.one;
        Paths ownPath;
        Expression currentExpression;
        Char followTarget;
        bool followPlayer;
        float followFrequency, followDistance, followDistanceMax, followTimer;
        IdleNavmeshCheck idleNavmeshCheck;

        public bool IsPlayer { get { return this is Player; } }

        public AnimEngine GetAnimEngine()
        {
            if (animEngine == null)
            {
                animEngine = ScriptableObject.CreateInstance<AnimEngine>();
            }
            animEngine.character = this;
            return animEngine;
        }

        public Animator GetAnimator()
        {
            return customAnimator != null ? customAnimator : GetComponentInChildren<Animator>();
        }

        public void SetShadowVisibility(bool visible)
        {
            if (shadow != null)
            {
                shadow.SetActive(visible);
            }
        }

        // Expressions: IDs as set in the list; the portrait follows the current one.
        public int GetExpressionID(string label)
        {
            Expression e = expressions.Find(x => x.label == label);
            return e != null ? e.ID : -1;
        }

        public void SetExpression(int id)
        {
            currentExpression = expressions.Find(x => x.ID == id);
        }

        public void ClearExpression()
        {
            currentExpression = null;
        }

        public CursorIconBase GetPortrait()
        {
            return currentExpression != null && currentExpression.portraitIcon != null ? currentExpression.portraitIcon : portraitIcon;
        }

        public CursorIconBase GetPortraitIcon(string expressionLabel)
        {
            Expression e = expressions.Find(x => x.label == expressionLabel);
            return e != null && e.portraitIcon != null ? e.portraitIcon : portraitIcon;
        }

        // Facing
        public void SetLookDirection(Vector3 direction, bool isInstant)
        {
            Vector3 flat = new Vector3(direction.x, direction.y, 0f);
            if (flat.magnitude > 0.0001f)
            {
                lookDirection = flat / flat.magnitude;
            }
        }

        // 0 = down, 90 = left, 180 = up, 270 = right.
        public float GetSpriteAngle()
        {
            float angle = (float)System.Math.Atan2(-lookDirection.x, -lookDirection.y) * Mathf.Rad2Deg;
            return (angle + 360f) % 360f;
        }

        public string GetSpriteDirectionSuffix(bool ignoreDiagonals = false)
        {
            return spriteDirectionData.GetDirectionalSuffix(GetSpriteAngle(), ignoreDiagonals);
        }

        /// <summary>
        /// Always false in this stub, because SetLookDirection changes the facing at once and
        /// ignores isInstant. Adventure Creator reports true while a character is still turning
        /// toward a new direction.
        /// </summary>
        public bool IsTurning() { return false; }

        // Movement
        public bool IsMovingAlongPath() { return activePath != null && pathNodes.Count > 0; }
        public bool IsPathfinding() { return pathfinding && pathNodes.Count > 0; }
        public float GetMoveSpeed() { return charState == CharState.Move ? moveSpeed : 0f; }

        public NavigationMesh GetActiveNavMesh()
        {
            return NavigationMesh.active != null ? NavigationMesh.active : FindObjectOfType<NavigationMesh>();
        }

        public void MoveToPoint(Vector3 point, bool run = false, bool usePathfinding = false)
        {
            NavigationMesh mesh = usePathfinding ? GetActiveNavMesh() : null;
            MoveAlongPoints(mesh != null ? mesh.GetPointsArray(transform.position, point) : new[] { point }, run, usePathfinding);
        }

        public void MoveAlongPoints(Vector3[] points, bool run, bool usePathfinding = false)
        {
            if (ownPath == null)
            {
                ownPath = gameObject.AddComponent<Paths>();
            }
            ownPath.nodes.Clear();
            ownPath.nodes.Add(transform.position);
            ownPath.nodes.AddRange(points);
            isRunning = run;
            pathfinding = usePathfinding;
            SetPath(ownPath, 1);
        }

        public void SetPath(Paths path, int startNode = 1)
        {
            activePath = path;
            pathNodes.Clear();
            for (int i = Mathf.Max(0, startNode); path != null && i < path.nodes.Count; i++)
            {
                pathNodes.Add(path.nodes[i]);
            }
            moveTime = 0f;
            charState = pathNodes.Count > 0 ? CharState.Move : CharState.Idle;
            if (path != null && KickStarter.eventManager != null)
            {
                KickStarter.eventManager.Call_OnCharacterSetPath(this, path);
            }
        }

        // Goes again to the final point of the current move, pathfinding on the active mesh.
        public void RecalculateActivePathfind()
        {
            if (pathNodes.Count > 0)
            {
                MoveToPoint(pathNodes[pathNodes.Count - 1], isRunning, true);
            }
        }

        public void Halt()
        {
            pathNodes.Clear();
            activePath = null;
            charState = CharState.Idle;
        }

        public virtual float GetTargetSpeed()
        {
            return isRunning ? runSpeedScale : walkSpeedScale;
        }

        // Scale from the sorting map (none here, so the scale the character started with), unless locked.
        public void UpdateScale()
        {
            if (!lockScale)
            {
                transform.localScale = originalScale;
            }
        }

        protected virtual void Awake()
        {
            originalScale = transform.localScale;
            idleNavmeshCheck = new IdleNavmeshCheck(this);
        }

        // The game's edit: no idle while a check point of the current facing lies off the NavMesh.
        public bool AllowIdle()
        {
            return idleNavmeshCheck == null || idleNavmeshCheck.AllowIdle();
        }

        protected virtual void Update()
        {
            _Update();
        }

        // One step of the character's per-frame work: following, movement, idle state.
        public void _Update()
        {
            float dt = Time.deltaTime;
            UpdateFollow(dt);
            if (charState == CharState.Move && pathNodes.Count > 0)
            {
                moveTime += dt;
                moveSpeed = GetTargetSpeed();
                float step = moveSpeed * dt;
                Vector3 pos = transform.position;
                while (step > 0f && pathNodes.Count > 0)
                {
                    Vector3 target = new Vector3(pathNodes[0].x, pathNodes[0].y, pos.z);
                    Vector3 delta = target - pos;
                    SetLookDirection(delta, false);
                    if (delta.magnitude <= step)
                    {
                        step -= delta.magnitude;
                        pos = target;
                        pathNodes.RemoveAt(0);
                    }
                    else
                    {
                        pos += delta.normalized * step;
                        step = 0f;
                    }
                }
                transform.position = pos;
                if (pathNodes.Count == 0)
                {
                    Paths ended = activePath;
                    activePath = null;
                    pathfinding = false;
                    charState = CharState.Idle;
                    moveSpeed = 0f;
                    if (ended != null && KickStarter.eventManager != null)
                    {
                        KickStarter.eventManager.Call_OnCharacterEndPath(this, ended);
                    }
                }
            }
            else if (charState != CharState.Move)
            {
                moveSpeed = 0f;
            }
            if (animEngine != null)
            {
                animEngine.Tick(dt);
            }
        }

        // Following (NPCs use it; any character may).
        public void FollowAssign(Char target, bool followPlayer, float updateFrequency, float distance, float distanceMax = -1f, bool faceWhenIdle = false, bool randomDirection = false)
        {
            // faceWhenIdle and randomDirection are ignored in this stub, so the follower always
            // heads for the point followDistance short of its target. In Adventure Creator they
            // make the follower face its target when idle and pick a random point near it.
            this.followPlayer = followPlayer;
            followTarget = followPlayer && KickStarter.player != null ? KickStarter.player : target;
            followFrequency = Mathf.Max(0f, updateFrequency);
            followDistance = Mathf.Max(0f, distance);
            followDistanceMax = distanceMax;
            followTimer = 0f;
        }

        public Char GetFollowTarget() { return followTarget; }

        public void StopFollowing()
        {
            if (followTarget != null)
            {
                followTarget = null;
                Halt();
            }
        }

        void UpdateFollow(float dt)
        {
            if (followTarget == null || charState == CharState.Custom)
            {
                return;
            }
            followTimer -= dt;
            if (followTimer > 0f)
            {
                return;
            }
            followTimer = followFrequency;
            Vector3 to = followTarget.transform.position - transform.position;
            to.z = 0f;
            if (to.magnitude > followDistance)
            {
                Vector3 goal = followTarget.transform.position - to.normalized * followDistance;
                bool run = followDistanceMax > 0f && to.magnitude > followDistanceMax;
                MoveToPoint(new Vector3(goal.x, goal.y, transform.position.z), run);
            }
            else if (charState == CharState.Move)
            {
                Halt();
            }
        }
    }

    public partial class Player : Char
    {
        public bool UseCurve;
        public MovementSpeedCurves movementSpeedCurves;
        public GameObject associatedNPCPrefab;

        // With UseCurve, the walk speed is scaled by the curve of the current facing at the time spent moving.
        public override float GetTargetSpeed()
        {
            float speed = base.GetTargetSpeed();
            if (UseCurve && movementSpeedCurves != null)
            {
                speed *= movementSpeedCurves.GetSpeed(moveTime, GetSpriteDirectionSuffix());
            }
            return speed;
        }
    }

    public partial class NPC : Char
    {
    }

    [System.Serializable]
    public partial class Expression
    {
        public int ID;
        public string label = "";
        public CursorIconBase portraitIcon = new CursorIconBase();
    }

    // Which sprite directions a character has, and the suffix for an angle (0 = down, 90 = left, 180 = up, 270 = right).
    [System.Serializable]
    public partial class SpriteDirectionData
    {
        public bool hasDirections = true;
        public bool isEightDirection;

        static readonly string[] four = { "D", "L", "U", "R" };
        static readonly string[] eight = { "D", "DL", "L", "UL", "U", "UR", "R", "DR" };

        public string GetDirectionalSuffix(float angle, bool ignoreDiagonals = false)
        {
            if (!hasDirections)
            {
                return "";
            }
            angle = ((angle % 360f) + 360f) % 360f;
            string[] names = isEightDirection && !ignoreDiagonals ? eight : four;
            float sector = 360f / names.Length;
            int index = Mathf.FloorToInt((angle + sector / 2f) / sector) % names.Length;
            return names[index];
        }
    }

    // A character's animation engine, with the game's idle states: entering idle, idle, exiting idle, each entry/exit lasting its duration; idle is entered only while the character allows it.
    public partial class AnimEngine : ScriptableObject
    {
        enum IdleState { None, Entering, Idle, Exiting }

        public Char character;
        public float entryIdleDuration = 0.5f;
        public float exitIdleDuration = 0.5f;
        IdleState idleState;
        float idleTimer;

        public bool IsIdle() { return idleState == IdleState.Idle; }
        public bool IsEnteringIdle() { return idleState == IdleState.Entering; }
        public bool IsExitingIdle() { return idleState == IdleState.Exiting; }

        // Idle is not held back in cutscenes here, so there is nothing to allow.
        public void AllowIdleDuringCutscene() { }

        public void Reset()
        {
            idleState = IdleState.None;
            idleTimer = 0f;
        }

        public void PlayEntryIdle(bool force)
        {
            if ((force || idleState != IdleState.Idle) && character.AllowIdle())
            {
                idleState = entryIdleDuration > 0f ? IdleState.Entering : IdleState.Idle;
                idleTimer = entryIdleDuration;
            }
        }

        public void SkipToEntryIdleEnd(bool force)
        {
            if (!character.AllowIdle()) return;
            idleState = IdleState.Idle;
            idleTimer = 0f;
        }

        public void PlayExitIdle()
        {
            if (idleState == IdleState.Idle || idleState == IdleState.Entering)
            {
                idleState = exitIdleDuration > 0f ? IdleState.Exiting : IdleState.None;
                idleTimer = exitIdleDuration;
            }
        }

        internal void Tick(float dt)
        {
            if (idleState != IdleState.Entering && idleState != IdleState.Exiting)
            {
                return;
            }
            idleTimer -= dt;
            if (idleTimer <= 0f)
            {
                idleState = idleState == IdleState.Entering ? IdleState.Idle : IdleState.None;
            }
        }
    }

    // Plays footstep sounds: a random clip of the list on its Sound or AudioSource; while the character plays a custom animation only a forced step plays.
    public partial class FootstepSounds : MonoBehaviour
    {
        public AudioClip[] footstepSounds = new AudioClip[0];
        public AudioClip[] runSounds = new AudioClip[0];
        public Sound soundToPlayFrom;
        public AudioSource audioSource;
        public AudioClip LastPlayed { get; private set; }

        public void PlayFootstep(bool forcePlay = false)
        {
            Char character = GetComponentInParent<Char>();
            if (!forcePlay && character != null && character.charState == CharState.Custom)
            {
                return;
            }
            AudioClip[] clips = character != null && character.isRunning && runSounds.Length > 0 ? runSounds : footstepSounds;
            if (clips == null || clips.Length == 0)
            {
                return;
            }
            LastPlayed = clips[Random.Range(0, clips.Length)];
            if (soundToPlayFrom != null)
            {
                soundToPlayFrom.Play(LastPlayed, false);
                return;
            }
            AudioSource source = audioSource != null ? audioSource : GetComponent<AudioSource>();
            if (source != null)
            {
                source.clip = LastPlayed;
                source.loop = false;
                source.Play();
            }
        }
    }

    // Fades the SpriteRenderers of its object over time.
    public partial class SpriteFader : MonoBehaviour
    {
        float startAlpha, endAlpha, duration, elapsed;
        bool fading;

        public float GetAlpha()
        {
            SpriteRenderer r = GetComponent<SpriteRenderer>();
            return r != null ? r.color.a : 1f;
        }

        public void SetAlpha(float alpha)
        {
            foreach (SpriteRenderer r in GetComponentsInChildren<SpriteRenderer>())
            {
                Color c = r.color;
                c.a = alpha;
                r.color = c;
            }
        }

        public void Fade(FadeType fadeType, float time, float startAlpha = -1f, float endAlpha = -1f)
        {
            this.startAlpha = startAlpha >= 0f ? startAlpha : GetAlpha();
            this.endAlpha = endAlpha >= 0f ? endAlpha : (fadeType == FadeType.fadeIn ? 1f : 0f);
            duration = time;
            elapsed = 0f;
            fading = true;
            if (time <= 0f)
            {
                fading = false;
                SetAlpha(this.endAlpha);
            }
            else
            {
                SetAlpha(this.startAlpha);
            }
        }

        void Update()
        {
            if (!fading)
            {
                return;
            }
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / duration);
            SetAlpha(Mathf.Lerp(startAlpha, endAlpha, t));
            fading = t < 1f;
        }
    }

    // Gives the object's renderers the sorting order of the sorting map (higher y draws behind), unless locked.
    public partial class FollowSortingMap : MonoBehaviour
    {
        public bool lockSorting;
        public bool followSortingMap = true;
        public int orderScale = 100;

        public void UpdateRenderers()
        {
            if (lockSorting || !followSortingMap)
            {
                return;
            }
            // The order comes from the y position times orderScale alone, and no SortingMap is
            // read. Adventure Creator instead takes the order from the map's areas. For example, y
            // = 1.234 with scale 100 gives -123.
            int order = -Mathf.RoundToInt(transform.position.y * orderScale);
            foreach (Renderer r in GetComponentsInChildren<Renderer>())
            {
                r.sortingOrder = order;
            }
        }

        void LateUpdate()
        {
            UpdateRenderers();
        }
    }

    // Tints its SpriteRenderer with the scene's tint map at its position while enabled.
    public partial class FollowTintMap : MonoBehaviour
    {
        public TintMap tintMap;
        public float intensity = 1f;
        public bool affectChildren;

        void LateUpdate()
        {
            TintMap map = tintMap != null ? tintMap : FindObjectOfType<TintMap>();
            if (map == null) return;
            foreach (SpriteRenderer r in affectChildren ? GetComponentsInChildren<SpriteRenderer>() : GetComponents<SpriteRenderer>())
            {
                r.color = map.GetColorData(transform.position, intensity, r.color.a);
            }
        }
    }

    // A scene tint: its colour modifier multiplies the tint colour it gives.
    public partial class TintMap : MonoBehaviour
    {
        public Color colorModifier = Color.white;
        public Color baseColor = Color.white;

        public Color GetColorData(Vector2 position, float intensity = 1f, float alpha = 1f)
        {
            // The position is ignored, so every point gets the same colour. Adventure Creator's
            // TintMap samples its texture at the position.
            Color c = Color.Lerp(Color.white, baseColor * colorModifier, intensity);
            c.a = alpha;
            return c;
        }
    }
}
