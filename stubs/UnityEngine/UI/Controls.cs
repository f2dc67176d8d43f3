// Stand-in for Unity's UI Slider, Scrollbar and ScrollRect (engine stand-in; see README).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // value stays within [minValue, maxValue] (rounded when wholeNumbers); a change raises onValueChanged and moves the fill and handle.
    public partial class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        [Serializable]
        public partial class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] Direction m_Direction = Direction.LeftToRight;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform fillRect { get; set; }
        public RectTransform handleRect { get; set; }
        public Direction direction { get { return m_Direction; } set { m_Direction = value; UpdateVisuals(); } }
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, true); } }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value, true); } }

        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.Clamp01((value - m_MinValue) / (m_MaxValue - m_MinValue)); }
            set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }

        bool Reversed { get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; } }
        int Axis { get { return m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft ? 0 : 1; } }
        float StepSize { get { return m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f; } }

        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers)
            {
                v = Mathf.Round(v);
            }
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
            float n = normalizedValue;
            int axis = Axis;
            if (fillRect != null)
            {
                Vector2 min = Vector2.zero, max = Vector2.one;
                if (Reversed)
                {
                    min = axis == 0 ? new Vector2(1f - n, 0f) : new Vector2(0f, 1f - n);
                }
                else
                {
                    max = axis == 0 ? new Vector2(n, 1f) : new Vector2(1f, n);
                }
                fillRect.anchorMin = min;
                fillRect.anchorMax = max;
            }
            if (handleRect != null)
            {
                float p = Reversed ? 1f - n : n;
                handleRect.anchorMin = axis == 0 ? new Vector2(p, 0f) : new Vector2(0f, p);
                handleRect.anchorMax = axis == 0 ? new Vector2(p, 1f) : new Vector2(1f, p);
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
                float n = Axis == 0 ? (r.width > 0f ? (local.x - r.x) / r.width : 0f) : (r.height > 0f ? (local.y - r.y) / r.height : 0f);
                n = Mathf.Clamp01(n);
                normalizedValue = Reversed ? 1f - n : n;
            }
        }

        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                base.OnMove(eventData);
                return;
            }
            bool horizontal = Axis == 0;
            switch (eventData.moveDir)
            {
                case MoveDirection.Left when horizontal && FindSelectableOnLeft() == null:
                    Set(Reversed ? value + StepSize : value - StepSize);
                    break;
                case MoveDirection.Right when horizontal && FindSelectableOnRight() == null:
                    Set(Reversed ? value - StepSize : value + StepSize);
                    break;
                case MoveDirection.Up when !horizontal && FindSelectableOnUp() == null:
                    Set(Reversed ? value - StepSize : value + StepSize);
                    break;
                case MoveDirection.Down when !horizontal && FindSelectableOnDown() == null:
                    Set(Reversed ? value + StepSize : value - StepSize);
                    break;
                default:
                    base.OnMove(eventData);
                    break;
            }
        }
    }

    // value (0..1, in numberOfSteps steps when > 1) with a handle of size (0..1) along the bar.
    public partial class Scrollbar : Selectable, IDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        [Serializable]
        public partial class ScrollEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;
        [SerializeField] float m_Size = 0.2f;
        [SerializeField] int m_NumberOfSteps;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; }
        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); UpdateVisuals(); } }
        public int numberOfSteps { get { return m_NumberOfSteps; } set { m_NumberOfSteps = value; Set(m_Value, true); } }
        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float value
        {
            get
            {
                float v = m_Value;
                if (m_NumberOfSteps > 1)
                {
                    v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
                }
                return v;
            }
            set { Set(value, true); }
        }

        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        void Set(float input, bool sendCallback)
        {
            float old = value;
            m_Value = Mathf.Clamp01(input);
            if (old == value)
            {
                return;
            }
            UpdateVisuals();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(value);
            }
        }

        bool Reversed { get { return direction == Direction.RightToLeft || direction == Direction.TopToBottom; } }
        int Axis { get { return direction == Direction.LeftToRight || direction == Direction.RightToLeft ? 0 : 1; } }

        void UpdateVisuals()
        {
            if (handleRect == null)
            {
                return;
            }
            float movement = Mathf.Clamp01(value) * (1f - m_Size);
            if (Reversed)
            {
                movement = 1f - movement - m_Size;
            }
            handleRect.anchorMin = Axis == 0 ? new Vector2(movement, 0f) : new Vector2(0f, movement);
            handleRect.anchorMax = Axis == 0 ? new Vector2(movement + m_Size, 1f) : new Vector2(1f, movement + m_Size);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            var rt = transform as RectTransform;
            if (!IsActive() || !IsInteractable() || rt == null || !RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out Vector2 local))
            {
                return;
            }
            Rect r = rt.rect;
            float free = (Axis == 0 ? r.width : r.height) * (1f - m_Size);
            float pos = (Axis == 0 ? local.x - r.x : local.y - r.y) - (Axis == 0 ? r.width : r.height) * m_Size / 2f;
            float v = free > 0f ? Mathf.Clamp01(pos / free) : 0f;
            value = Reversed ? 1f - v : v;
        }
    }

    // The content moves inside the viewport; normalized positions are 0 at the content's left/bottom and 1 at its right/top,
    // computed from the content's rect against the viewport's rect. Scroll wheel and drag move the content.
    public partial class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler, ILayoutGroup
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }

        [Serializable]
        public partial class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] float m_ScrollSensitivity = 1f;
        [SerializeField] Scrollbar m_HorizontalScrollbar;
        [SerializeField] Scrollbar m_VerticalScrollbar;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 m_PointerStart;
        Vector2 m_ContentStart;
        bool m_Dragging;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public float elasticity { get; set; } = 0.1f;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
        public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { SetScrollbar(ref m_HorizontalScrollbar, value, SetHorizontalNormalizedPosition); } }
        public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { SetScrollbar(ref m_VerticalScrollbar, value, SetVerticalNormalizedPosition); } }
        public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
        public float horizontalScrollbarSpacing { get; set; }
        public float verticalScrollbarSpacing { get; set; }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Vector2 velocity { get; set; }
        public RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

        void SetScrollbar(ref Scrollbar field, Scrollbar value, UnityAction<float> listener)
        {
            if (field != null)
            {
                field.onValueChanged.RemoveListener(listener);
            }
            field = value;
            if (field != null)
            {
                field.onValueChanged.AddListener(listener);
            }
        }

        void SetHorizontalNormalizedPosition(float value) { SetNormalizedPosition(value, 0); }
        void SetVerticalNormalizedPosition(float value) { SetNormalizedPosition(value, 1); }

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

        // Moves the content by delta (viewport units), then updates the scrollbars and raises onValueChanged.
        void MoveContent(Vector2 delta)
        {
            if (Mathf.Abs(delta.x) <= 0.001f && Mathf.Abs(delta.y) <= 0.001f)
            {
                return;
            }
            Vector3 world = viewRect.TransformPoint(viewRect.InverseTransformPoint(m_Content.position) + new Vector3(delta.x, delta.y, 0f));
            m_Content.position = world;
            UpdateScrollbars();
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        void UpdateScrollbars()
        {
            if (m_HorizontalScrollbar != null)
            {
                m_HorizontalScrollbar.SetValueWithoutNotify(horizontalNormalizedPosition);
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.SetValueWithoutNotify(verticalNormalizedPosition);
            }
        }

        // Keeps the content inside the viewport when Clamped.
        void Clamp()
        {
            if (m_MovementType == MovementType.Unrestricted || m_Content == null)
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

        public virtual void StopMovement() { velocity = Vector2.zero; }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive())
            {
                return;
            }
            Vector2 delta = data.scrollDelta;
            delta.y *= -1f;
            if (m_Vertical && !m_Horizontal && Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {
                delta.y = delta.x;
            }
            if (m_Horizontal && !m_Vertical && Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
            {
                delta.x = delta.y;
            }
            // A wheel turned down (negative y) moves the content up, showing what lies below.
            MoveContent(new Vector2(m_Horizontal ? delta.x : 0f, m_Vertical ? delta.y : 0f) * m_ScrollSensitivity);
            Clamp();
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }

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
            Vector2 target = m_ContentStart + new Vector2(m_Horizontal ? local.x : 0f, m_Vertical ? local.y : 0f);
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

        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetScrollbar(ref m_HorizontalScrollbar, m_HorizontalScrollbar, SetHorizontalNormalizedPosition);
            SetScrollbar(ref m_VerticalScrollbar, m_VerticalScrollbar, SetVerticalNormalizedPosition);
        }

        protected override void OnDisable()
        {
            m_HorizontalScrollbar?.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
            m_VerticalScrollbar?.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
            m_Dragging = false;
            velocity = Vector2.zero;
            base.OnDisable();
        }
    }
}
