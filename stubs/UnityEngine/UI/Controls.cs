// Stand-in for Unity's UI Slider and ScrollRect (engine stand-in; see README).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // value stays within [0, 1], left to right; a change raises onValueChanged and moves the fill and handle.
    public partial class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        [Serializable]
        public partial class SliderEvent : UnityEvent<float> { }

        [SerializeField] protected float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform fillRect { get; set; }
        public RectTransform handleRect { get; set; }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public virtual float value { get { return m_Value; } set { Set(value, true); } }
        public float normalizedValue { get { return value; } set { this.value = value; } }

        const float StepSize = 0.1f;

        protected virtual void Set(float input, bool sendCallback = true)
        {
            // Clamped to 0..1 with no minValue, maxValue or wholeNumbers in this stub, unlike
            // Unity's Slider, which clamps to its own range and can round to whole numbers.
            float v = Mathf.Clamp01(input);
            if (m_Value == v)
            {
                return;
            }
            m_Value = v;
            UpdateVisuals();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(v);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Set(m_Value, false);
            UpdateVisuals();
        }

        // The fill spans the anchors from the start to the value; the handle's anchors sit at the value.
        void UpdateVisuals()
        {
            float n = m_Value;
            if (fillRect != null)
            {
                fillRect.anchorMin = Vector2.zero;
                fillRect.anchorMax = new Vector2(n, 1f);
            }
            if (handleRect != null)
            {
                handleRect.anchorMin = new Vector2(n, 0f);
                handleRect.anchorMax = new Vector2(n, 1f);
            }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                UpdateDrag(eventData);
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                UpdateDrag(eventData);
            }
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }

        // The pointer's place along the slider's own rect sets the value.
        void UpdateDrag(PointerEventData eventData)
        {
            var rt = transform as RectTransform;
            if (rt != null && RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out Vector2 local))
            {
                Rect r = rt.rect;
                // This only works left to right on x. Unity's Slider also follows its direction
                // setting, and a press on the handle keeps the pointer's offset from it instead of
                // jumping the value to the pointer.
                normalizedValue = r.width > 0f ? (local.x - r.x) / r.width : 0f;
            }
        }

        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                base.OnMove(eventData);
                return;
            }
            switch (eventData.moveDir)
            {
                case MoveDirection.Left when FindSelectableOnLeft() == null:
                    Set(value - StepSize);
                    break;
                case MoveDirection.Right when FindSelectableOnRight() == null:
                    Set(value + StepSize);
                    break;
                default:
                    base.OnMove(eventData);
                    break;
            }
        }
    }

    // The content moves inside the viewport; normalized positions are 0 at the content's left/bottom and 1 at its right/top,
    // computed from the content's rect against the viewport's rect (the ScrollRect's own). Scroll wheel and drag move the content.
    public partial class ScrollRect : UIBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler, ILayoutGroup
    {
        public enum ScrollbarVisibility { Permanent, AutoHideAndExpandViewport }

        [SerializeField] RectTransform m_Content;
        Vector2 m_PointerStart;
        Vector2 m_ContentStart;
        bool m_Dragging;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        /// <summary>
        /// This is only stored, because there are no scrollbars here. Unity's ScrollRect hides its
        /// scrollbars and widens the viewport under AutoHideAndExpandViewport.
        /// </summary>
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
        public RectTransform viewRect { get { return transform as RectTransform; } }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }

        public float horizontalNormalizedPosition { get { return GetNormalizedPosition(0); } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } set { SetNormalizedPosition(value, 1); } }

        // Content's min and size on the axis, in the viewport's local space.
        bool ContentSpan(int axis, out float contentMin, out float contentSize, out float viewMin, out float viewSize)
        {
            contentMin = contentSize = viewMin = viewSize = 0f;
            if (m_Content == null || viewRect == null)
            {
                return false;
            }
            Rect view = viewRect.rect;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            Vector3 a = viewRect.InverseTransformPoint(corners[0]);
            Vector3 b = viewRect.InverseTransformPoint(corners[2]);
            contentMin = axis == 0 ? Mathf.Min(a.x, b.x) : Mathf.Min(a.y, b.y);
            contentSize = axis == 0 ? Mathf.Abs(b.x - a.x) : Mathf.Abs(b.y - a.y);
            viewMin = axis == 0 ? view.xMin : view.yMin;
            viewSize = axis == 0 ? view.width : view.height;
            return true;
        }

        float GetNormalizedPosition(int axis)
        {
            if (!ContentSpan(axis, out float cMin, out float cSize, out float vMin, out float vSize))
            {
                return 0f;
            }
            if (cSize <= vSize)
            {
                return vMin > cMin ? 1f : 0f;
            }
            return (vMin - cMin) / (cSize - vSize);
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (!ContentSpan(axis, out float cMin, out float cSize, out float vMin, out float vSize))
            {
                return;
            }
            float hidden = cSize - vSize;
            float offset = vMin - value * hidden - cMin;
            MoveContent(axis == 0 ? new Vector2(offset, 0f) : new Vector2(0f, offset));
        }

        // Moves the content by delta (viewport units).
        void MoveContent(Vector2 delta)
        {
            if (Mathf.Abs(delta.x) <= 0.001f && Mathf.Abs(delta.y) <= 0.001f)
            {
                return;
            }
            m_Content.position = viewRect.TransformPoint(viewRect.InverseTransformPoint(m_Content.position) + new Vector3(delta.x, delta.y, 0f));
        }

        // Keeps the content inside the viewport.
        void Clamp()
        {
            if (m_Content == null)
            {
                return;
            }
            for (int axis = 0; axis < 2; axis++)
            {
                float n = GetNormalizedPosition(axis);
                if (ContentSpan(axis, out float cMin, out float cSize, out float vMin, out float vSize) && cSize > vSize && (n < 0f || n > 1f))
                {
                    SetNormalizedPosition(Mathf.Clamp01(n), axis);
                }
            }
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive())
            {
                return;
            }
            // A wheel turned down (negative y) moves the content up, showing what lies below.
            MoveContent(new Vector2(data.scrollDelta.x, -data.scrollDelta.y));
            // The content stops at the edges at once, with no elastic overshoot, inertia or scroll
            // sensitivity, and both axes always move. Unity's ScrollRect is elastic by default and
            // honours its horizontal and vertical switches.
            Clamp();
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
            {
                return;
            }
            m_PointerStart = eventData.position;
            m_ContentStart = viewRect.InverseTransformPoint(m_Content.position);
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive())
            {
                return;
            }
            Vector2 pointerDelta = eventData.position - m_PointerStart;
            Vector2 scale = viewRect.lossyScale;
            Vector2 local = new Vector2(scale.x != 0f ? pointerDelta.x / scale.x : 0f, scale.y != 0f ? pointerDelta.y / scale.y : 0f);
            Vector2 target = m_ContentStart + local;
            Vector2 now = viewRect.InverseTransformPoint(m_Content.position);
            MoveContent(target - now);
            Clamp();
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                m_Dragging = false;
            }
        }

        /// <summary>
        /// Empty here; Unity's ScrollRect uses these layout passes to fit the viewport and its
        /// scrollbars.
        /// </summary>
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }

        protected override void OnDisable()
        {
            m_Dragging = false;
            base.OnDisable();
        }
    }
}
