// Stand-in for Unity's AssetBundle: a downloaded bundle loads; its assets are blank objects named as asked (there is no art here).
// A bundle whose body is not empty describes what its blank object holds, a line per object: "path: Type, Type"
// ("." is the object itself, other paths are children, types by name), where the code needs parts of a real asset;
// a body that is only a type name makes the asset a blank object of that type (a sound: UnityEngine.AudioClip);
// "UnityEngine.TextAsset" and lines after it make a text asset of those lines; parts between lines "---" are the
// bundle's several assets.
using System;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            var request = new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary) };
            request.finished = true;
            return request;
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            return new AssetBundle { description = binary == null ? "" : System.Text.Encoding.UTF8.GetString(binary) };
        }

        private string description = "";

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            return LoadAssetAsync(name, typeof(GameObject));
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name)
        {
            return LoadAssetAsync(name, typeof(T));
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var request = new AssetBundleRequest { asset = LoadAsset(name, type) };
            request.finished = true;
            return request;
        }

        public Object LoadAsset(string name, Type type)
        {
            // Как бандл Asset Exporter'а: список "ContentName" называет его единственный (пустой) ассет, а если тело
            // разделено строками "---", по ассету на часть ("0", "1", ...), каждый по описанию своей части.
            var parts = description.Replace("\r", "").Split(new[] { "\n---\n" }, StringSplitOptions.None);
            if (name == "ContentName" && type == typeof(TextAsset))
                return new TextAsset(name, System.Text.Encoding.UTF8.GetBytes(parts.Length > 1 ? string.Join("\n", System.Linq.Enumerable.Range(0, parts.Length)) : "blank"));
            int part;
            if (parts.Length > 1 && int.TryParse(name, out part) && part < parts.Length)
                return new AssetBundle { description = parts[part] }.LoadAsset(name, type);
            // Часть "UnityEngine.TextAsset" и строки за ней: текстовый ассет с их текстом.
            if (description.StartsWith("UnityEngine.TextAsset\n"))
                return new TextAsset(name, System.Text.Encoding.UTF8.GetBytes(description.Substring("UnityEngine.TextAsset\n".Length)));
            if (description.Trim().Length > 0 && (type == typeof(GameObject) || type == typeof(Object)))
            {
                // Одна строка без двоеточия называет тип ассета (звук, текстура, ...), а не состав объекта.
                var assetType = description.IndexOf(':') < 0 ? FindType(description.Trim()) : null;
                return assetType != null ? Resources.Blank(name, assetType) : Describe(name);
            }
            return Resources.Blank(name, type);
        }

        private GameObject Describe(string name)
        {
            var root = new GameObject(name, true);
            foreach (var line in description.Split('\n'))
            {
                int colon = line.IndexOf(':');
                if (colon < 0)
                    continue;
                var go = root;
                foreach (var part in line.Substring(0, colon).Trim().Split('/'))
                {
                    if (part == "." || part.Length == 0)
                        continue;
                    var child = go.transform.Find(part);
                    if (child == null)
                    {
                        child = new GameObject(part, true).transform;
                        child.SetParent(go.transform, false);
                    }
                    go = child.gameObject;
                }
                foreach (var typeName in line.Substring(colon + 1).Split(','))
                {
                    var type = typeName.Trim().Length > 0 ? FindType(typeName.Trim()) : null;
                    if (type == null)
                    {
                        if (typeName.Trim().Length > 0)
                            Debug.LogError("AssetBundle: no component type " + typeName.Trim());
                        continue;
                    }
                    var component = go.AddComponent(type);
                    // Пустые сетка и материал: у рендерера модели они есть всегда.
                    if (component is SkinnedMeshRenderer)
                        ((SkinnedMeshRenderer)component).sharedMesh = new Mesh { name = go.name };
                    if (component is Renderer)
                        ((Renderer)component).sharedMaterial = new Material(Shader.Find("Standard")) { name = go.name };
                }
            }
            return root;
        }

        private static Type FindType(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var type = assembly.GetType(name);
                if (type != null)
                    return type;
            }
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
