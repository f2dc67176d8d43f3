// Stand-in for Unity's AssetBundle, AssetBundleCreateRequest and AsyncOperation: a bundle is a folder; assets are blank placeholders named after its files (engine stand-in; see README).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    // Completes at once: yielding it waits one frame.
    public partial class AsyncOperation : YieldInstruction { }

    public partial class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public partial class AssetBundle : Object
    {
        internal string folder;

        // The folder at path is the bundle; null when there is none.
        public static AssetBundle LoadFromFile(string path)
        {
            if (!Directory.Exists(path))
            {
                return null;
            }
            var bundle = new AssetBundle { folder = path, name = Path.GetFileName(path) };
            Engine.assets.Add(bundle);
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) }; }

        // A file whose name, with or without extension, matches (ignoring case, as Unity's bundle names do).
        string File(string name)
        {
            if (string.IsNullOrEmpty(name) || !Directory.Exists(folder))
            {
                return null;
            }
            return Directory.GetFiles(folder).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase));
        }

        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

        public Object LoadAsset(string name, Type type)
        {
            string file = File(name);
            return file == null ? null : Placeholder(file, name, type);
        }

        // A blank asset of the asked type named after the file; images and clips take their sizes from the file's header.
        internal static Object Placeholder(string file, string name, Type type)
        {
            if (!typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                return null;
            }
            byte[] data = System.IO.File.ReadAllBytes(file);
            if (type == typeof(Sprite))
            {
                var tex = new Texture2D { name = name };
                tex.LoadImage(data);
                Sprite s = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                s.name = name;
                return s;
            }
            var asset = (Object)Activator.CreateInstance(type, nonPublic: true);
            asset.name = name;
            if (asset is Texture2D t)
            {
                t.LoadImage(data);
            }
            else if (asset is AudioClip clip)
            {
                clip.ReadWav(data);
            }
            return asset;
        }
    }
}
