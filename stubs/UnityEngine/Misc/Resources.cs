// Stand-in for Unity's UnityEngine.Resources: blank placeholders for files under Engine.DataFolder/resources (engine stand-in; see README).
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));

        // The object the host added at that path (Engine.AddResource); else a blank placeholder of the asked type, named after the file,
        // when a file of that name (any extension) lies under the resources folder; else null. A ".prefab" file asked for as Object gives a GameObject.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (Engine.resources.TryGetValue(path, out Object added) && systemTypeInstance.IsInstanceOfType(added))
            {
                return added;
            }
            string root = Path.Combine(Engine.DataFolder, "resources");
            string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir) || string.IsNullOrEmpty(name))
            {
                return null;
            }
            string file = null;
            foreach (string f in Directory.GetFiles(dir))
            {
                if (Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name)
                {
                    file = f;
                    break;
                }
            }
            if (file == null)
            {
                return null;
            }
            Type type = systemTypeInstance;
            if (type == typeof(Object) && Path.GetExtension(file) == ".prefab")
            {
                type = typeof(GameObject);
            }
            if (!typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                return null;
            }
            Object asset = (Object)Activator.CreateInstance(type, nonPublic: true);
            asset.name = name;
            return asset;
        }
    }
}
