// Stand-in for Unity's UIBehaviour, EventSystem, input modules and raycasters (engine stand-in; see README).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnCanvasGroupChanged() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }

        internal void CanvasGroupChanged() { OnCanvasGroupChanged(); }
    }

    public partial class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        static EventSystem()
        {
            Engine.Resetting += () => s_EventSystems.Clear();
        }

        public static EventSystem current
        {
            get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
            set
            {
                int i = s_EventSystems.IndexOf(value);
                if (i > 0)
                {
                    s_EventSystems.RemoveAt(i);
                    s_EventSystems.Insert(0, value);
                }
            }
        }

        [SerializeField] bool m_sendNavigationEvents = true;
        [SerializeField] int m_DragThreshold = 10;
        GameObject m_CurrentSelected;
        BaseInputModule m_CurrentInputModule;

        public bool sendNavigationEvents { get { return m_sendNavigationEvents; } set { m_sendNavigationEvents = value; } }
        public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }
        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        public GameObject lastSelectedGameObject { get; private set; }
        public bool alreadySelecting { get; private set; }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            s_EventSystems.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        // Sends OnDeselect to the old selection's handlers, then OnSelect to the new one's.
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            alreadySelecting = true;
            try
            {
                if (selected == m_CurrentSelected)
                {
                    return;
                }
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                lastSelectedGameObject = m_CurrentSelected;
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                alreadySelecting = false;
            }
        }

        // Gathers hits of every active raycaster, front-most first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster r in BaseRaycaster.s_Raycasters.Where(r => r != null && r.IsActive()).ToList())
            {
                r.Raycast(eventData, raycastResults);
            }
            // Hits are ordered only by sortingOrder, then depth, then distance. Unity's comparer
            // first weighs each raycaster's camera depth and the sorting layer, so hits from
            // different cameras or layers can come out in another order here.
            List<RaycastResult> sorted = raycastResults.OrderByDescending(r => r.sortingOrder).ThenByDescending(r => r.depth).ThenBy(r => r.distance).ToList();
            raycastResults.Clear();
            raycastResults.AddRange(sorted);
            for (int i = 0; i < raycastResults.Count; i++)
            {
                RaycastResult r = raycastResults[i];
                r.index = i;
                raycastResults[i] = r;
            }
        }

        public void UpdateModules()
        {
            m_CurrentInputModule = GetComponents<BaseInputModule>().FirstOrDefault(m => m.IsActive());
        }

        protected virtual void Update()
        {
            if (current != this)
            {
                return;
            }
            if (m_CurrentInputModule == null || !m_CurrentInputModule.IsActive())
            {
                UpdateModules();
            }
            m_CurrentInputModule?.Process();
        }
    }

    public abstract partial class BaseInputModule : UIBehaviour
    {
        public EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }
        public abstract void Process();
    }

    // Moves the pointer from Input's mouse: enter/exit, down/up/click, drag and scroll; submit, cancel and move for the selection.
    public partial class StandaloneInputModule : BaseInputModule
    {
        // The stand-in's Input has keys, not named buttons: Submit is Return and Cancel is Escape, moves are the arrow keys.
        public KeyCode submitKey = KeyCode.Return;
        public KeyCode cancelKey = KeyCode.Escape;

        PointerEventData m_Pointer;
        Vector2 m_LastMousePosition;

        public override void Process()
        {
            EventSystem es = eventSystem;
            if (es == null)
            {
                return;
            }
            GameObject selected = es.currentSelectedGameObject;
            if (selected != null)
            {
                var data = new BaseEventData(es);
                ExecuteEvents.Execute(selected, data, ExecuteEvents.updateSelectedHandler);
                if (es.sendNavigationEvents && !data.used)
                {
                    var axis = new AxisEventData(es);
                    // Moves fire only on the frame an arrow key goes down; Unity's module reads
                    // the input axes and repeats a move while the direction is held.
                    axis.moveDir = Input.GetKeyDown(KeyCode.LeftArrow) ? MoveDirection.Left : Input.GetKeyDown(KeyCode.RightArrow) ? MoveDirection.Right
                        : Input.GetKeyDown(KeyCode.UpArrow) ? MoveDirection.Up : Input.GetKeyDown(KeyCode.DownArrow) ? MoveDirection.Down : MoveDirection.None;
                    if (axis.moveDir != MoveDirection.None)
                    {
                        axis.moveVector = axis.moveDir == MoveDirection.Left ? new Vector2(-1f, 0f) : axis.moveDir == MoveDirection.Right ? new Vector2(1f, 0f) : axis.moveDir == MoveDirection.Up ? Vector2.up : new Vector2(0f, -1f);
                        ExecuteEvents.Execute(es.currentSelectedGameObject, axis, ExecuteEvents.moveHandler);
                    }
                    if (Input.GetKeyDown(submitKey))
                    {
                        ExecuteEvents.Execute(es.currentSelectedGameObject, new BaseEventData(es), ExecuteEvents.submitHandler);
                    }
                    else if (Input.GetKeyDown(cancelKey))
                    {
                        ExecuteEvents.Execute(es.currentSelectedGameObject, new BaseEventData(es), ExecuteEvents.cancelHandler);
                    }
                }
            }
            ProcessMouse(es);
        }

        void ProcessMouse(EventSystem es)
        {
            if (m_Pointer == null)
            {
                m_Pointer = new PointerEventData(es) { position = Input.mousePosition };
                m_LastMousePosition = Input.mousePosition;
            }
            PointerEventData p = m_Pointer;
            p.Reset();
            Vector2 pos = Input.mousePosition;
            p.delta = pos - m_LastMousePosition;
            p.position = pos;
            m_LastMousePosition = pos;
            // Only the left mouse button is tracked; Unity's StandaloneInputModule also handles
            // presses, drags and clicks for the right and middle buttons.
            p.button = PointerEventData.InputButton.Left;
            p.scrollDelta = Input.mouseScrollDelta;
            var hits = new List<RaycastResult>();
            es.RaycastAll(p, hits);
            p.pointerCurrentRaycast = hits.Count > 0 ? hits[0] : default(RaycastResult);
            GameObject hit = p.pointerCurrentRaycast.gameObject;

            // A press never changes the selection here; Unity's module clears the selection when
            // the pressed object's select handler is not the currently selected object.
            if (Input.GetMouseButtonDown(0))
            {
                p.eligibleForClick = true;
                p.delta = Vector2.zero;
                p.pressPosition = p.position;
                p.pointerPressRaycast = p.pointerCurrentRaycast;
                GameObject press = ExecuteEvents.ExecuteHierarchy(hit, p, ExecuteEvents.pointerDownHandler);
                if (press == null)
                {
                    press = ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
                }
                float time = Time.unscaledTime;
                p.clickCount = press == p.lastPress && time - p.clickTime < 0.3f ? p.clickCount + 1 : 1;
                p.clickTime = time;
                p.pointerPress = press;
                p.rawPointerPress = hit;
                p.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(hit);
                if (p.pointerDrag != null)
                {
                    ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.initializePotentialDrag);
                }
            }

            if (Input.GetMouseButton(0) && p.pointerDrag != null)
            {
                if (!p.dragging && (p.pressPosition - p.position).sqrMagnitude >= es.pixelDragThreshold * es.pixelDragThreshold)
                {
                    ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.beginDragHandler);
                    p.dragging = true;
                }
                // This stub keeps the press while dragging, so a release over the pressed object
                // can still click. Once dragging starts on an object other than the pressed one,
                // Unity's module sends pointer-up to the pressed object, clears it and ends click
                // eligibility.
                if (p.dragging && p.IsPointerMoving())
                {
                    ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.dragHandler);
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerUpHandler);
                GameObject click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
                if (p.pointerPress != null && p.pointerPress == click && p.eligibleForClick)
                {
                    ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerClickHandler);
                }
                else if (p.pointerDrag != null && p.dragging)
                {
                    ExecuteEvents.ExecuteHierarchy(hit, p, ExecuteEvents.dropHandler);
                }
                if (p.pointerDrag != null && p.dragging)
                {
                    ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.endDragHandler);
                }
                p.eligibleForClick = false;
                p.pointerPress = null;
                p.rawPointerPress = null;
                p.dragging = false;
                p.pointerDrag = null;
            }

            HandlePointerExitAndEnter(p, hit);

            if (p.IsScrolling())
            {
                ExecuteEvents.ExecuteHierarchy(hit, p, ExecuteEvents.scrollHandler);
            }
        }

        // Sends exit to the old hovered chain up to the common parent, then enter down the new one.
        static void HandlePointerExitAndEnter(PointerEventData p, GameObject newEnter)
        {
            if (p.pointerEnter == newEnter)
            {
                return;
            }
            Transform common = null;
            for (Transform t = newEnter != null ? newEnter.transform : null; t != null && common == null; t = t.parent)
            {
                if (p.pointerEnter != null && p.pointerEnter.transform.IsChildOf(t))
                {
                    common = t;
                }
            }
            for (Transform t = p.pointerEnter != null ? p.pointerEnter.transform : null; t != null && t != common; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, p, ExecuteEvents.pointerExitHandler);
                p.hovered.Remove(t.gameObject);
            }
            p.pointerEnter = newEnter;
            for (Transform t = newEnter != null ? newEnter.transform : null; t != null && t != common; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, p, ExecuteEvents.pointerEnterHandler);
                p.hovered.Add(t.gameObject);
            }
        }
    }

    public abstract partial class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> s_Raycasters = new List<BaseRaycaster>();

        static BaseRaycaster()
        {
            Engine.Resetting += () => s_Raycasters.Clear();
        }

        public abstract Camera eventCamera { get; }
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Raycasters.Add(this);
        }

        protected override void OnDisable()
        {
            s_Raycasters.Remove(this);
            base.OnDisable();
        }
    }
}
