// Stand-in for Unity's Material and Shader: a material holds its properties by ID so what is set can be read back (engine stand-in; see README).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly Dictionary<int, object> globals = new Dictionary<int, object>();

        static Shader()
        {
            Engine.Resetting += () => { found.Clear(); globals.Clear(); };
        }

        internal Shader() { }

        // IDs are handed out once per name and never reset: the game keeps them in static fields.
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id))
                {
                    // IDs count up from 1 in order of first request here; Unity's IDs follow no
                    // such order.
                    id = ids.Count + 1;
                    ids[name] = id;
                }
                return id;
            }
        }

        /// <summary>
        /// Any name gives a shader here, made on first request and kept until the engine resets;
        /// Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!found.TryGetValue(name, out Shader s) || s == null)
            {
                found[name] = s = new Shader { name = name };
            }
            return s;
        }

        public static void SetGlobalVector(string name, Vector4 value) { globals[PropertyToID(name)] = value; }
        public static Vector4 GetGlobalVector(string name) { return globals.TryGetValue(PropertyToID(name), out object v) ? (Vector4)v : Vector4.zero; }
    }

    public partial class Material : Object
    {
        readonly Dictionary<int, object> props = new Dictionary<int, object>();
        static readonly int ColorID = Shader.PropertyToID("_Color");

        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source.props)
            {
                props[p.Key] = p.Value is System.ICloneable c ? c.Clone() : p.Value;
            }
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor(ColorID); } set { SetColor(ColorID, value); } }

        T Get<T>(int id) { return props.TryGetValue(id, out object v) && v is T t ? t : default; }

        public void SetFloat(string name, float value) { props[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { props[nameID] = value; }
        public float GetFloat(string name) { return Get<float>(Shader.PropertyToID(name)); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetInteger(int nameID, int value) { props[nameID] = value; }
        public int GetInteger(string name) { return Get<int>(Shader.PropertyToID(name)); }
        public void SetColor(int nameID, Color value) { props[nameID] = (Vector4)value; }
        public Color GetColor(int nameID) { return props.ContainsKey(nameID) ? (Color)Get<Vector4>(nameID) : (nameID == ColorID ? Color.white : default); }
        public void SetVector(string name, Vector4 value) { props[Shader.PropertyToID(name)] = value; }
        public Vector4 GetVector(string name) { return Get<Vector4>(Shader.PropertyToID(name)); }
        public void SetTexture(string name, Texture value) { props[Shader.PropertyToID(name)] = value; }
        public void SetFloatArray(string name, List<float> values) { props[Shader.PropertyToID(name)] = values.ToArray(); }
        public void SetFloatArray(int nameID, float[] values) { props[nameID] = values.Clone(); }
        public float[] GetFloatArray(string name) { return Get<float[]>(Shader.PropertyToID(name)); }
        public void SetVectorArray(int nameID, Vector4[] values) { props[nameID] = values.Clone(); }
        public Vector4[] GetVectorArray(string name) { return Get<Vector4[]>(Shader.PropertyToID(name)); }
    }
}
