// Stand-in for Unity's UI Graphic, MaskableGraphic, Image, RawImage, Mask, RectMask2D, VertexHelper, UIVertex, BaseMeshEffect, Shadow and Outline (engine stand-in; see README).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public partial interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public partial struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector4 uv0;
        /// <summary>
        /// Only uv0 and uv1 in this stub; Unity's UIVertex also carries uv2 and uv3.
        /// </summary>
        public Vector4 uv1;
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Only PreRender here; Unity's CanvasUpdate also has the layout stages and LatePreRender.
    /// </summary>
    public enum CanvasUpdate { PreRender }

    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    // Runs the per-frame UI work (root canvas sizing, pending layouts, then dirty graphics) on Engine.Ticking.
    static partial class CanvasUpdateRunner
    {
        static CanvasUpdateRunner()
        {
            Engine.Ticking += Run;
        }

        internal static void Ensure() { }

        internal static void Run()
        {
            Canvas.UpdateRootRects();
            LayoutGroup.CheckChildren();
            LayoutRebuilder.RebuildPending();
            Graphic.RebuildDirty();
        }
    }

    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract partial class Graphic : UIBehaviour
    {
        static readonly HashSet<Graphic> s_Dirty = new HashSet<Graphic>();
        static readonly List<Fade> s_Fades = new List<Fade>();
        static Material s_DefaultUI;

        class Fade
        {
            public Graphic target;
            public Color from;
            public Color to;
            public float duration;
            public float elapsed;
            public bool ignoreTimeScale;
        }

        static Graphic()
        {
            Engine.Resetting += () =>
            {
                s_Dirty.Clear();
                s_Fades.Clear();
            };
            Engine.Ticking += TickFades;
        }

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        bool m_VertsDirty;
        bool m_MaterialDirty;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null)
                {
                    s_DefaultUI = new Material(Shader.Find("UI/Default"));
                }
                return s_DefaultUI;
            }
        }

        public virtual Color color { get { return m_Color; } set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Material material { get { return m_Material != null ? m_Material : defaultMaterial; } set { if (m_Material != value) { m_Material = value; SetMaterialDirty(); } } }
        public virtual Material materialForRendering { get { return material; } }
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        CanvasRenderer m_CanvasRenderer;

        // Kept once found, so a graphic being destroyed still reaches its (already destroyed) renderer instead of adding one.
        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer is null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer is null)
                    {
                        m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                    }
                }
                return m_CanvasRenderer;
            }
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetLayoutDirty()
        {
            if (IsActive())
            {
                LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            }
        }

        public virtual void SetVerticesDirty()
        {
            if (IsActive())
            {
                m_VertsDirty = true;
                Register();
            }
        }

        public virtual void SetMaterialDirty()
        {
            if (IsActive())
            {
                m_MaterialDirty = true;
                Register();
            }
        }

        void Register()
        {
            CanvasUpdateRunner.Ensure();
            s_Dirty.Add(this);
        }

        internal static void RebuildDirty()
        {
            var list = new List<Graphic>(s_Dirty);
            s_Dirty.Clear();
            foreach (Graphic g in list)
            {
                if (g != null && g.IsActive())
                {
                    g.Rebuild(CanvasUpdate.PreRender);
                }
            }
        }

        public virtual void Rebuild(CanvasUpdate update)
        {
            if (m_VertsDirty)
            {
                UpdateGeometry();
                m_VertsDirty = false;
            }
            if (m_MaterialDirty)
            {
                UpdateMaterial();
                m_MaterialDirty = false;
            }
        }

        // Builds the mesh, lets the IMeshModifier components (Shadow, Outline...) change it, and hands it to the CanvasRenderer.
        protected virtual void UpdateGeometry()
        {
            var vh = new VertexHelper();
            if (rectTransform != null && rectTransform.rect.width >= 0f && rectTransform.rect.height >= 0f)
            {
                OnPopulateMesh(vh);
            }
            foreach (IMeshModifier m in GetComponents<IMeshModifier>())
            {
                if (!(m is Behaviour b) || b.isActiveAndEnabled)
                {
                    m.ModifyMesh(vh);
                }
            }
            var stream = new List<UIVertex>();
            vh.GetUIVertexStream(stream);
            canvasRenderer.SetVertices(stream);
        }

        protected virtual void UpdateMaterial()
        {
            canvasRenderer.SetMaterial(materialForRendering, mainTexture);
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// <summary>
        /// Returns the rect as it is; Unity's Graphic snaps it to whole pixels when the canvas is
        /// pixel perfect.
        /// </summary>
        public Rect GetPixelAdjustedRect() { return rectTransform.rect; }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        protected override void OnDisable()
        {
            s_Fades.RemoveAll(f => f.target == this);
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        // False when a filter on the way up (Mask, RectMask2D, Image) rejects the point; a sorting-override Canvas ends the walk.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            for (Transform t = transform; t != null;)
            {
                bool continueTraversal = true;
                foreach (Component c in t.GetComponents<Component>())
                {
                    if (c is Canvas cv && cv.overrideSorting)
                    {
                        continueTraversal = false;
                    }
                    if (c is ICanvasRaycastFilter filter && !filter.IsRaycastLocationValid(sp, eventCamera))
                    {
                        return false;
                    }
                }
                t = continueTraversal ? t.parent : null;
            }
            return true;
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true); }

        // Fades the CanvasRenderer's tint (not color) to the target over duration seconds; at once when duration <= 0 or inactive.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha)
            {
                return;
            }
            CanvasRenderer r = canvasRenderer;
            Color current = r.GetColor();
            Color target = useRGB ? new Color(targetColor.r, targetColor.g, targetColor.b, current.a) : current;
            if (useAlpha)
            {
                target.a = targetColor.a;
            }
            s_Fades.RemoveAll(f => f.target == this);
            if (duration <= 0f || !gameObject.activeInHierarchy)
            {
                r.SetColor(target);
                return;
            }
            s_Fades.Add(new Fade { target = this, from = current, to = target, duration = duration, ignoreTimeScale = ignoreTimeScale });
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
        }

        static void TickFades()
        {
            foreach (Fade f in s_Fades.ToArray())
            {
                if (f.target == null)
                {
                    s_Fades.Remove(f);
                    continue;
                }
                f.elapsed += f.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                float t = Mathf.Clamp01(f.elapsed / f.duration);
                f.target.canvasRenderer.SetColor(Color.Lerp(f.from, f.to, t));
                if (t >= 1f)
                {
                    s_Fades.Remove(f);
                }
            }
        }
    }

    public abstract partial class MaskableGraphic : Graphic { }

    [RequireComponent(typeof(RectTransform))]
    public partial class Image : MaskableGraphic, ILayoutElement, ICanvasRaycastFilter
    {
        /// <summary>
        /// Image keeps Graphic's plain quad with texture coordinates 0 to 1 over the whole texture.
        /// So this stub has no sliced, tiled or filled types, no preserveAspect and no sprite-rect
        /// UVs from an atlas, unlike Unity's Image.
        /// </summary>
        [SerializeField] Sprite m_Sprite;
        Sprite m_OverrideSprite;

        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite != value) { m_Sprite = value; SetAllDirty(); } } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { if (m_OverrideSprite != value) { m_OverrideSprite = value; SetAllDirty(); } } }
        /// <summary>
        /// Only compared with 1 here. For thresholds above 0 and up to 1, Unity's Image instead
        /// samples the sprite's alpha at the hit point.
        /// </summary>
        public float alphaHitTestMinimumThreshold { get; set; }
        public override Texture mainTexture { get { return overrideSprite != null ? overrideSprite.texture : null; } }

        public float pixelsPerUnit
        {
            get
            {
                float spritePpu = overrideSprite != null ? overrideSprite.pixelsPerUnit : 100f;
                Canvas c = canvas;
                float refPpu = c != null ? c.referencePixelsPerUnit : 100f;
                return spritePpu / refPpu;
            }
        }

        // Blank placeholder art has no pixels to test, so any threshold from 0 to 1 lets the hit through.
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) { return alphaHitTestMinimumThreshold <= 1f; }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }

        public virtual float preferredWidth
        {
            get
            {
                Sprite s = overrideSprite;
                if (s == null)
                {
                    return 0f;
                }
                return s.rect.width / pixelsPerUnit;
            }
        }

        public virtual float preferredHeight
        {
            get
            {
                Sprite s = overrideSprite;
                if (s == null)
                {
                    return 0f;
                }
                return s.rect.height / pixelsPerUnit;
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture { get { return m_Texture; } set { if (m_Texture != value) { m_Texture = value; SetVerticesDirty(); SetMaterialDirty(); } } }
        public Rect uvRect { get { return m_UVRect; } set { if (!m_UVRect.Equals(value)) { m_UVRect = value; SetVerticesDirty(); } } }
        public override Texture mainTexture { get { return m_Texture; } }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            Rect u = m_UVRect;
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(u.xMin, u.yMin));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(u.xMin, u.yMax));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(u.xMax, u.yMax));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(u.xMax, u.yMin));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class Mask : UIBehaviour, ICanvasRaycastFilter
    {
        /// <summary>
        /// This only filters raycasts, so nothing clips the children when they are drawn. Unity's
        /// Mask hides what lies outside its graphic through the stencil buffer.
        /// </summary>
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return !isActiveAndEnabled || RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class RectMask2D : UIBehaviour, ICanvasRaycastFilter
    {
        /// <summary>
        /// This only filters raycasts, so children outside the rect are still drawn. Unity's
        /// RectMask2D clips them to the rect.
        /// </summary>
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return !isActiveAndEnabled || RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }
    }

    public partial class VertexHelper : IDisposable
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();

        public int currentVertCount { get { return m_Verts.Count; } }

        public void Clear()
        {
            m_Verts.Clear();
            m_Indices.Clear();
        }

        public void Dispose() { Clear(); }

        public void AddVert(Vector3 position, Color32 color, Vector4 uv0, Vector4 uv1, Vector3 normal, Vector4 tangent)
        {
            m_Verts.Add(new UIVertex { position = position, color = color, uv0 = uv0, uv1 = uv1, normal = normal, tangent = tangent });
        }

        public void AddVert(Vector3 position, Color32 color, Vector4 uv0)
        {
            AddVert(position, color, uv0, Vector4.zero, new Vector3(0f, 0f, -1f), new Vector4(1f, 0f, 0f, -1f));
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) { AddVert(position, color, new Vector4(uv0.x, uv0.y, 0f, 0f)); }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            int start = currentVertCount;
            m_Verts.AddRange(verts);
            for (int i = 0; i < verts.Count; i++)
            {
                m_Indices.Add(start + i);
            }
        }

        // One vertex per index: a triangle list.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in m_Indices)
            {
                stream.Add(m_Verts[i]);
            }
        }
    }

    public abstract partial class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (graphic != null)
            {
                graphic.SetVerticesDirty();
            }
        }

        protected override void OnDisable()
        {
            if (graphic != null)
            {
                graphic.SetVerticesDirty();
            }
            base.OnDisable();
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    public partial class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] bool m_UseGraphicAlpha = true;

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; graphic?.SetVerticesDirty(); } }
        public bool useGraphicAlpha { get { return m_UseGraphicAlpha; } set { m_UseGraphicAlpha = value; graphic?.SetVerticesDirty(); } }

        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set
            {
                m_EffectDistance = new Vector2(Mathf.Clamp(value.x, -600f, 600f), Mathf.Clamp(value.y, -600f, 600f));
                graphic?.SetVerticesDirty();
            }
        }

        // Copies verts[start..end) to the end of the list and turns the originals into the shadow (moved by x,y, in color).
        protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            int needed = verts.Count + end - start;
            if (verts.Capacity < needed)
            {
                verts.Capacity = needed;
            }
            for (int i = start; i < end; ++i)
            {
                UIVertex vt = verts[i];
                verts.Add(vt);
                Vector3 v = vt.position;
                v.x += x;
                v.y += y;
                vt.position = v;
                Color32 c = color;
                if (m_UseGraphicAlpha)
                {
                    c.a = (byte)((c.a * verts[i].color.a) / 255);
                }
                vt.color = c;
                verts[i] = vt;
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
            {
                return;
            }
            var output = new List<UIVertex>();
            vh.GetUIVertexStream(output);
            ApplyShadowZeroAlloc(output, effectColor, 0, output.Count, effectDistance.x, effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(output);
        }
    }

    // Four shadows (one per diagonal), the graphic drawn on top.
    public partial class Outline : Shadow
    {
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
            {
                return;
            }
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            int count = verts.Count;
            int start = 0;
            int end = count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, effectDistance.y);
            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, -effectDistance.y);
            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, effectDistance.y);
            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, -effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }
}
