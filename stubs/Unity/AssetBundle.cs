// Stand-in for Unity's AssetBundle: a downloaded bundle loads; its assets are blank objects named as asked (there is no art here).
using System;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            var request = new AssetBundleCreateRequest { assetBundle = new AssetBundle() };
            request.finished = true;
            return request;
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            return new AssetBundle();
        }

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

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(GameObject));
        }

        public Object LoadAsset(string name, Type type)
        {
            // Как бандл Asset Exporter'а: список "ContentName" называет его единственный (пустой) ассет.
            if (name == "ContentName" && type == typeof(TextAsset))
                return new TextAsset(name, System.Text.Encoding.UTF8.GetBytes("blank"));
            return Resources.Blank(name, type);
        }

        public Object[] LoadAllAssets()
        {
            return new Object[0];
        }

        public string[] GetAllAssetNames()
        {
            return new string[0];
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
        public Object[] allAssets { get { return asset == null ? new Object[0] : new[] { asset }; } }
    }
}
