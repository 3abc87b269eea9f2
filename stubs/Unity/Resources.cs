// Stand-in for Unity's UnityEngine.Resources: text assets are the files under Engine.ResourcesPath
// (path without extension, as in Unity); prefabs hold what the host registered for them (Engine.RegisterPrefab);
// there is no art here, so other assets load as blank objects.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml", ".fnt" };

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path);
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && file != null)
                return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
            if (typeof(TextAsset).IsAssignableFrom(systemTypeInstance))
                return null;
            var prefab = Engine.LoadPrefab(path);
            if (prefab != null && (systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object)))
                return prefab;
            if (prefab != null && typeof(Component).IsAssignableFrom(systemTypeInstance))
                return prefab.GetComponent(systemTypeInstance);
            // A path with no text file and no registered prefab still gives a blank object here,
            // where Unity returns null.
            return Blank(Path.GetFileName(path), systemTypeInstance);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            // Always an empty array in this stub, while Unity loads every asset found under the
            // path.
            return new T[0];
        }

        // Пустой объект вместо графики, которой здесь нет.
        internal static Object Blank(string name, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
                return new GameObject(name, true);
            if (typeof(Component).IsAssignableFrom(type))
                return new GameObject(name, true).AddComponent(type);
            if (type.IsAbstract)
                return null;
            var blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }

        private static string FindFile(string path)
        {
            string basePath = Path.Combine(Engine.ResourcesPath, path.Replace('/', Path.DirectorySeparatorChar));
            foreach (var ext in TextExtensions)
                if (File.Exists(basePath + ext))
                    return basePath + ext;
            return null;
        }
    }
}
