// Stand-in for Unity's UI layout: ILayoutElement and friends, LayoutElement, LayoutUtility, LayoutGroup, Horizontal/Vertical/Grid
// layout groups, LayoutRebuilder and RectOffset (engine stand-in; see README).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [Serializable]
    public partial class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }
}

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController { }

    public interface ILayoutIgnorer
    {
        bool ignoreLayout { get; }
    }

    // Values below 0 mean "not set"; the element with the highest priority that sets a value wins.
    public partial class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField] bool m_IgnoreLayout;
        [SerializeField] float m_MinWidth = -1f;
        [SerializeField] float m_MinHeight = -1f;
        [SerializeField] float m_PreferredWidth = -1f;
        [SerializeField] float m_PreferredHeight = -1f;
        [SerializeField] float m_FlexibleWidth = -1f;
        [SerializeField] float m_FlexibleHeight = -1f;
        [SerializeField] int m_LayoutPriority = 1;

        /// <summary>
        /// Each setter here marks the layout dirty even when the new value equals the old one,
        /// unlike Unity's LayoutElement, which calls SetDirty only when the value actually changes.
        /// </summary>
        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; SetDirty(); } }
        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; SetDirty(); } }
        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; SetDirty(); } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; SetDirty(); } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; SetDirty(); } }
        public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; SetDirty(); } }
        public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; SetDirty(); } }
        public virtual int layoutPriority { get { return m_LayoutPriority; } set { m_LayoutPriority = value; SetDirty(); } }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }

        protected override void OnEnable() { base.OnEnable(); SetDirty(); }
        protected override void OnDisable() { SetDirty(); base.OnDisable(); }

        protected void SetDirty()
        {
            if (IsActive())
            {
                LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
            }
        }
    }

    public static partial class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }
        public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }
        public static float GetFlexibleSize(RectTransform rect, int axis) { return axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect); }
        public static float GetMinWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.minWidth, 0f); }
        public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.minHeight, 0f); }
        public static float GetPreferredWidth(RectTransform rect) { return Mathf.Max(GetLayoutProperty(rect, e => e.minWidth, 0f), GetLayoutProperty(rect, e => e.preferredWidth, 0f)); }
        public static float GetPreferredHeight(RectTransform rect) { return Mathf.Max(GetLayoutProperty(rect, e => e.minHeight, 0f), GetLayoutProperty(rect, e => e.preferredHeight, 0f)); }
        public static float GetFlexibleWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleWidth, 0f); }
        public static float GetFlexibleHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleHeight, 0f); }

        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            return GetLayoutProperty(rect, property, defaultValue, out ILayoutElement dummy);
        }

        // Among the enabled layout elements on rect, the highest priority that gives a value >= 0 (equal priorities: the largest value).
        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue, out ILayoutElement source)
        {
            source = null;
            if (rect == null)
            {
                return 0f;
            }
            float min = defaultValue;
            int maxPriority = int.MinValue;
            foreach (ILayoutElement e in rect.GetComponents<ILayoutElement>())
            {
                if (e is Behaviour b && !b.isActiveAndEnabled)
                {
                    continue;
                }
                int priority = e.layoutPriority;
                if (priority < maxPriority)
                {
                    continue;
                }
                float value = property(e);
                if (value < 0f)
                {
                    continue;
                }
                if (priority > maxPriority)
                {
                    min = value;
                    maxPriority = priority;
                    source = e;
                }
                else if (value > min)
                {
                    min = value;
                    source = e;
                }
            }
            return min;
        }
    }

    // Marked rects are rebuilt once a frame (after Update, before LateUpdate), from their layout root down:
    // sizes bottom-up (CalculateLayoutInput*), then placements top-down (SetLayout*), horizontal before vertical.
    public static partial class LayoutRebuilder
    {
        static readonly List<RectTransform> s_Pending = new List<RectTransform>();

        static LayoutRebuilder()
        {
            Engine.Resetting += () => s_Pending.Clear();
        }

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (rect == null || rect.gameObject == null)
            {
                return;
            }
            RectTransform root = rect;
            for (RectTransform parent = rect.parent as RectTransform; parent != null && HasLayoutGroup(parent); parent = parent.parent as RectTransform)
            {
                root = parent;
            }
            if (!HasController(root))
            {
                return;
            }
            CanvasUpdateRunner.Ensure();
            if (!s_Pending.Contains(root))
            {
                s_Pending.Add(root);
            }
        }

        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null || !layoutRoot.gameObject.activeInHierarchy)
            {
                return;
            }
            Calculate(layoutRoot, e => e.CalculateLayoutInputHorizontal());
            Control(layoutRoot, c => c.SetLayoutHorizontal());
            Calculate(layoutRoot, e => e.CalculateLayoutInputVertical());
            Control(layoutRoot, c => c.SetLayoutVertical());
        }

        internal static void RebuildPending()
        {
            RectTransform[] list = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (RectTransform r in list)
            {
                if (r != null)
                {
                    ForceRebuildLayoutImmediate(r);
                }
            }
        }

        static bool Enabled(Component c) { return !(c is Behaviour b) || b.isActiveAndEnabled; }
        static bool HasLayoutGroup(RectTransform r) { return r.GetComponents<ILayoutGroup>().Any(g => Enabled((Component)g)); }
        static bool HasController(RectTransform r) { return r.GetComponents<ILayoutController>().Any(g => Enabled((Component)g)); }

        static void Calculate(RectTransform rect, Action<ILayoutElement> action)
        {
            if (!rect.gameObject.activeInHierarchy)
            {
                return;
            }
            if (HasLayoutGroup(rect))
            {
                foreach (Transform child in rect)
                {
                    if (child is RectTransform rt)
                    {
                        Calculate(rt, action);
                    }
                }
            }
            foreach (ILayoutElement e in rect.GetComponents<ILayoutElement>())
            {
                if (Enabled((Component)e))
                {
                    action(e);
                }
            }
        }

        static void Control(RectTransform rect, Action<ILayoutController> action)
        {
            if (!rect.gameObject.activeInHierarchy)
            {
                return;
            }
            ILayoutController[] controllers = rect.GetComponents<ILayoutController>().Where(c => Enabled((Component)c)).ToArray();
            foreach (ILayoutController c in controllers)
            {
                action(c);
            }
            if (controllers.Length > 0)
            {
                foreach (Transform child in rect)
                {
                    if (child is RectTransform rt)
                    {
                        Control(rt, action);
                    }
                }
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract partial class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
        readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        Vector2 m_TotalMin, m_TotalPreferred, m_TotalFlexible;

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; SetDirty(); } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { if (m_ChildAlignment != value) { m_ChildAlignment = value; SetDirty(); } } }
        protected RectTransform rectTransform { get { return transform as RectTransform; } }
        protected List<RectTransform> rectChildren { get { return m_RectChildren; } }

        public virtual float minWidth { get { return m_TotalMin.x; } }
        public virtual float preferredWidth { get { return m_TotalPreferred.x; } }
        public virtual float flexibleWidth { get { return m_TotalFlexible.x; } }
        public virtual float minHeight { get { return m_TotalMin.y; } }
        public virtual float preferredHeight { get { return m_TotalPreferred.y; } }
        public virtual float flexibleHeight { get { return m_TotalFlexible.y; } }
        public virtual int layoutPriority { get { return 0; } }

        // The active child rects that don't ignore layout.
        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            foreach (Transform child in rectTransform)
            {
                if (child is RectTransform rt && rt.gameObject.activeInHierarchy
                    && !rt.GetComponents<ILayoutIgnorer>().Any(i => (!(i is Behaviour b) || b.isActiveAndEnabled) && i.ignoreLayout))
                {
                    m_RectChildren.Add(rt);
                }
            }
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected float GetTotalPreferredSize(int axis) { return axis == 0 ? m_TotalPreferred.x : m_TotalPreferred.y; }
        protected float GetTotalFlexibleSize(int axis) { return axis == 0 ? m_TotalFlexible.x : m_TotalFlexible.y; }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            if (axis == 0)
            {
                m_TotalMin.x = totalMin; m_TotalPreferred.x = totalPreferred; m_TotalFlexible.x = totalFlexible;
            }
            else
            {
                m_TotalMin.y = totalMin; m_TotalPreferred.y = totalPreferred; m_TotalFlexible.y = totalFlexible;
            }
        }

        // 0 = left/top, 0.5 = centre, 1 = right/bottom of the child alignment on the axis.
        protected float GetAlignmentOnAxis(int axis)
        {
            int a = (int)m_ChildAlignment;
            return axis == 0 ? (a % 3) * 0.5f : (a / 3) * 0.5f;
        }

        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float required = requiredSpaceWithoutPadding + (axis == 0 ? m_Padding.horizontal : m_Padding.vertical);
            float available = axis == 0 ? rectTransform.rect.width : rectTransform.rect.height;
            float surplus = available - required;
            return (axis == 0 ? m_Padding.left : m_Padding.top) + surplus * GetAlignmentOnAxis(axis);
        }

        // Places the child's edge pos from the parent's left (axis 0) or top (axis 1), with the given size; anchors go to the top-left.
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null)
            {
                return;
            }
            rect.anchorMin = new Vector2(0f, 1f);
            rect.anchorMax = new Vector2(0f, 1f);
            Vector2 sd = rect.sizeDelta;
            rect.sizeDelta = axis == 0 ? new Vector2(size, sd.y) : new Vector2(sd.x, size);
            Vector2 ap = rect.anchoredPosition;
            rect.anchoredPosition = axis == 0 ? new Vector2(pos + size * rect.pivot.x, ap.y) : new Vector2(ap.x, -pos - size * (1f - rect.pivot.y));
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
        {
            if (rect != null)
            {
                SetChildAlongAxis(rect, axis, pos, At(rect.sizeDelta, axis));
            }
        }

        internal static float At(Vector2 v, int axis) { return axis == 0 ? v.x : v.y; }
        internal static int Ceil(float f) { return (int)Math.Ceiling(f); }

        protected void SetDirty()
        {
            if (IsActive())
            {
                LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            }
        }

        static readonly List<LayoutGroup> s_Enabled = new List<LayoutGroup>();
        int m_ChildrenSignature;

        static LayoutGroup()
        {
            Engine.Resetting += () => s_Enabled.Clear();
        }

        // Once a frame: a group whose children were added, removed, reordered, shown or hidden lays them out again.
        internal static void CheckChildren()
        {
            foreach (LayoutGroup g in s_Enabled.ToArray())
            {
                if (g == null || !g.IsActive())
                {
                    continue;
                }
                int signature = 17;
                foreach (Transform child in g.transform)
                {
                    signature = signature * 31 + child.GetInstanceID() * (child.gameObject.activeSelf ? 1 : -1);
                }
                if (signature != g.m_ChildrenSignature)
                {
                    g.m_ChildrenSignature = signature;
                    g.SetDirty();
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Enabled.Add(this);
            SetDirty();
        }

        protected override void OnDisable()
        {
            s_Enabled.Remove(this);
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }
    }

    // Children in a row (horizontal) or column (vertical) with spacing, at their preferred sizes stretched to fill
    // (Unity's defaults: the group controls and force-expands its children).
    public abstract partial class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; SetDirty(); } }

        float ChildSize(RectTransform child, int axis, out float min, out float flexible)
        {
            min = LayoutUtility.GetMinSize(child, axis);
            flexible = Mathf.Max(LayoutUtility.GetFlexibleSize(child, axis), 1f);
            return Mathf.Max(min, LayoutUtility.GetPreferredSize(child, axis));
        }

        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            float combinedPadding = axis == 0 ? m_Padding.horizontal : m_Padding.vertical;
            bool alongOtherAxis = isVertical ^ (axis == 1);
            float totalMin = combinedPadding, totalPreferred = combinedPadding, totalFlexible = 0f;
            for (int i = 0; i < rectChildren.Count; i++)
            {
                float preferred = ChildSize(rectChildren[i], axis, out float min, out float flexible);
                if (alongOtherAxis)
                {
                    totalMin = Mathf.Max(min + combinedPadding, totalMin);
                    totalPreferred = Mathf.Max(preferred + combinedPadding, totalPreferred);
                    totalFlexible = Mathf.Max(flexible, totalFlexible);
                }
                else
                {
                    totalMin += min + (i > 0 ? m_Spacing : 0f);
                    totalPreferred += preferred + (i > 0 ? m_Spacing : 0f);
                    totalFlexible += flexible;
                }
            }
            totalPreferred = Mathf.Max(totalMin, totalPreferred);
            SetLayoutInputForAxis(totalMin, totalPreferred, totalFlexible, axis);
        }

        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            float size = axis == 0 ? rectTransform.rect.width : rectTransform.rect.height;
            bool alongOtherAxis = isVertical ^ (axis == 1);
            if (alongOtherAxis)
            {
                float inner = size - (axis == 0 ? m_Padding.horizontal : m_Padding.vertical);
                foreach (RectTransform child in rectChildren)
                {
                    ChildSize(child, axis, out float min, out float flexible);
                    float required = Mathf.Clamp(inner, min, size);
                    SetChildAlongAxis(child, axis, GetStartOffset(axis, required), required);
                }
                return;
            }
            float pos = axis == 0 ? m_Padding.left : m_Padding.top;
            float surplus = size - GetTotalPreferredSize(axis);
            float flexibleTotal = GetTotalFlexibleSize(axis);
            if (surplus > 0f && flexibleTotal == 0f)
            {
                pos = GetStartOffset(axis, GetTotalPreferredSize(axis) - (axis == 0 ? m_Padding.horizontal : m_Padding.vertical));
            }
            // Unlike Unity, this stub has no shrinking step, so children never get smaller than
            // their preferred size. When the group is narrower than its total preferred size,
            // Unity lerps each child between its min and preferred size. Here each child keeps its
            // preferred size, and the row or column overflows the group.
            foreach (RectTransform child in rectChildren)
            {
                float childSize = ChildSize(child, axis, out float min, out float flexible);
                if (surplus > 0f && flexibleTotal > 0f)
                {
                    childSize += surplus * flexible / flexibleTotal;
                }
                SetChildAlongAxis(child, axis, pos, childSize);
                pos += childSize + m_Spacing;
            }
        }
    }

    public partial class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            CalcAlongAxis(0, false);
        }

        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, false); }
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, false); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, false); }
    }

    public partial class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            CalcAlongAxis(0, true);
        }

        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, true); }
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, true); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, true); }
    }

    // Children in cells of cellSize with spacing, filled row by row from the upper left, as many columns as fit.
    public partial class GridLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// The grid always starts at the upper-left corner and fills row by row with a flexible
        /// column count. Unity's GridLayoutGroup offers startCorner, startAxis and constraint
        /// settings to change this, but this stub has no such settings.
        /// </summary>
        [SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;

        public Vector2 cellSize { get { return m_CellSize; } set { if (m_CellSize != value) { m_CellSize = value; SetDirty(); } } }
        public Vector2 spacing { get { return m_Spacing; } set { if (m_Spacing != value) { m_Spacing = value; SetDirty(); } } }

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            // Here the minimum width and the preferred width are the same value, taken from the
            // square-root column count. For example, 5 children give 3 columns, so both sizes are
            // 300 plus padding with the default 100-wide cells. In this flexible mode Unity's grid
            // uses one column for the minimum width, which would be 100 plus padding.
            int cols = Mathf.Max(1, Ceil((float)Math.Sqrt(rectChildren.Count)));
            float w = m_Padding.horizontal + (m_CellSize.x + m_Spacing.x) * cols - m_Spacing.x;
            SetLayoutInputForAxis(w, w, -1f, 0);
        }

        public override void CalculateLayoutInputVertical()
        {
            int n = rectChildren.Count;
            int cols = CellsPerRow();
            // An empty grid still reserves one row of height here, giving cellSize.y plus the
            // vertical padding. In the same case Unity counts zero rows, so its height is the
            // vertical padding minus spacing.y.
            int rows = Mathf.Max(1, Ceil(n / (float)cols - 0.001f));
            float h = m_Padding.vertical + (m_CellSize.y + m_Spacing.y) * rows - m_Spacing.y;
            SetLayoutInputForAxis(h, h, -1f, 1);
        }

        // As many cells as fit the width.
        int CellsPerRow()
        {
            int n = Mathf.Max(1, rectChildren.Count);
            float width = rectTransform.rect.width;
            return m_CellSize.x + m_Spacing.x <= 0f ? n : Mathf.Max(1, Mathf.FloorToInt((width - m_Padding.horizontal + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
        }

        public override void SetLayoutHorizontal() { SetCells(0); }
        public override void SetLayoutVertical() { SetCells(1); }

        void SetCells(int axis)
        {
            int n = rectChildren.Count;
            int cols = Mathf.Min(CellsPerRow(), Mathf.Max(1, n));
            int rows = Mathf.Max(1, Ceil(n / (float)cols - 0.001f));
            float usedW = cols * m_CellSize.x + (cols - 1) * m_Spacing.x;
            float usedH = rows * m_CellSize.y + (rows - 1) * m_Spacing.y;
            float startX = GetStartOffset(0, usedW);
            float startY = GetStartOffset(1, usedH);
            for (int i = 0; i < n; i++)
            {
                if (axis == 0)
                {
                    SetChildAlongAxis(rectChildren[i], 0, startX + (m_CellSize.x + m_Spacing.x) * (i % cols), m_CellSize.x);
                }
                else
                {
                    SetChildAlongAxis(rectChildren[i], 1, startY + (m_CellSize.y + m_Spacing.y) * (i / cols), m_CellSize.y);
                }
            }
        }
    }
}
