// Stand-in for Unity's Renderer, SpriteRenderer, SpriteMask, MeshRenderer, ParticleSystemRenderer and SortingLayer: they hold what is set (engine stand-in; see README).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SpriteMaskInteraction { None, VisibleInsideMask }

    public partial struct SortingLayer
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int> { { "Default", 0 } };
        static readonly List<string> names = new List<string> { "Default" };

        // Each name gets a stable ID on first use ("Default" is 0).
        public static int NameToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name ?? "", out int id))
                {
                    ids[name] = id = names.Count;
                    names.Add(name);
                }
                return id;
            }
        }

        public static string IDToName(int id) { return id >= 0 && id < names.Count ? names[id] : "<unknown layer>"; }
    }

    public partial class Renderer : Component
    {
        Material shared, instance;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public Material sharedMaterial { get { return shared; } set { shared = value; } }

        // The first read makes a copy of the shared material for this renderer alone, as Unity does.
        public Material material
        {
            get
            {
                if (instance == null || shared != instance)
                {
                    Material source = shared ?? new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" };
                    instance = new Material(source) { name = source.name + " (Instance)" };
                    shared = instance;
                }
                return instance;
            }
            set { shared = instance = value; }
        }
    }

    public partial class SpriteRenderer : Renderer
    {
        Sprite current;
        Vector2? drawSize;

        public Sprite sprite { get { return current; } set { current = value; } }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }

        // The drawn size in units: the sprite's own size until one is set.
        public Vector2 size
        {
            get { return drawSize ?? (current != null ? (Vector2)current.bounds.size : Vector2.zero); }
            set { drawSize = value; }
        }
    }

    public partial class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public partial class MeshRenderer : Renderer { }

    public partial class ParticleSystemRenderer : Renderer
    {
        public SpriteMaskInteraction maskInteraction { get; set; }
    }
}
