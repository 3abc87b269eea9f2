/*
 * Fetches one resource by URL and hands the result to every subscribed callback. The constructor
 * registers the first subscription and calls Load, which tries Unity's built-in Resources, then
 * the ResourceManager cache, then a streamed HTTP download that resumes with a Range header and
 * retries on bad responses. Streamed fragments fill a buffer sized by the first progress report.
 * When streaming ends the bytes may be cached, and CreateResource builds a texture, byte array,
 * bundle contents or scene, the last two through coroutines queued on ResourceManager. The state
 * field, bytesLoaded, totalSize and asyncOp together drive the weighted progress figures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using BestHTTP;
using Common;
using Common.Debug;
using UnityEngine;
using OnRequestFinishedDelegate = BestHTTP.OnRequestFinishedDelegate;

namespace GameClient.Resources {
    public class ResourceLoader {
        /// <summary>
        /// Bit flags that callers combine with | or AddFlag. DontDropOnSceneChange is read by
        /// DropLoading, LoadWithoutSubscriptions by Streaming, DontSave by FinishLoading, and
        /// DontCache by Load and Streaming; the named combinations are unions of those bits.
        /// </summary>
        [Flags]
        public enum Flags {
            None = 0,
            DontDropOnSceneChange = 1,
            LoadWithoutSubscriptions = 1 << 1,
            DontSave = 1 << 2,
            DontDropOnSceneChangeAndDontSave = ResourceLoader.Flags.DontDropOnSceneChange | ResourceLoader.Flags.DontSave,
            DontCache = 1 << 3,
            DontSaveAndDontCache = ResourceLoader.Flags.DontSave | ResourceLoader.Flags.DontCache,
            DontDropOnSceneChangeDontCacheAndDontSave = ResourceLoader.Flags.DontDropOnSceneChange | ResourceLoader.Flags.DontSave | ResourceLoader.Flags.DontCache,
            // флаги вызывающих, которые загрузчик не различает
            UI = 1 << 4,
            Cache = 1 << 5,
            DontExtractAssets = 1 << 6,
            Expirable = 1 << 7
        }
        
        /// <summary>
        /// Loader phases. Downloading starts on the first progress report. Initialization,
        /// Intermediate and Instantiation are set by the bundle and scene coroutines. Failed is set
        /// only from those coroutines, and Idle is the default value.
        /// </summary>
        public enum State
        {
            Idle,
            Downloading,
            LoadingFromCache,
            Initialization,
            Intermediate,
            Instantiation,
            Finished,
            Failed
        }

        /// <summary>
        /// The attempt shown is one-based: after the first failed response
        /// currentDownloadingAttempt is 1 and the message reads attempt=2; the first request shows
        /// no attempt.
        /// </summary>
        public string DownloadingMessage {
            get {
                if (currentDownloadingAttempt > 0) {
                    return $"Downloading {url} type={resourceType} attempt={currentDownloadingAttempt + 1}";
                }
                return $"Downloading {url} type={resourceType}";
            }
        }

        public string LoadingAssetbundleMessage {
            get { return $"Loading assetbundle {url}"; }
        }

        public string LoadingAssetFromAssetbundleMessage {
            get { return $"Loading asset from assetbundle {url}"; }
        }

        public string LoadingFromCacheMessage {
            get { return $"Loading from cache {url} type={resourceType}"; }
        }

        public string LoadingTextureMessage {
            get { return $"Loading texture {url}"; }
        }
        
        /// <summary>
        /// Shares of the resource's byte size given to each phase. A download counts 0.7, and
        /// bundles and scenes add 0.3 for the later work, so the whole job weighs 1.0 per byte;
        /// that 0.3 is split as 0.2 for opening the bundle and 0.1 for loading its contents.
        /// </summary>
        private const float downloadingWeight = 0.7f;
        private const float loadingfromCacheWeight = 0.3f;
        private const float initializingWeight = 0.2f;
        private const float instantiationWeight = 0.1f;
        
        private List<Subscription> subscriptions = new List<Subscription>();
        /// <summary>
        /// Starts true and is cleared only by Download, so a loader that never downloads reports
        /// the flat cache share in the post-load phases.
        /// </summary>
        private bool wasCached = true;
        
        private ResourceLoader.Flags flags;
        /// <summary>
        /// Count of bytes already written into bytes; it is the write offset for the next fragment
        /// and the Range start when a request is resent.
        /// </summary>
        public int bytesLoaded;
        public int totalSize;
        /// <summary>
        /// Total progress units for this load, set once from the first progress report; Progress
        /// returns 0 while it is still 0.
        /// </summary>
        private float absoluteWeight;
        private int currentDownloadingAttempt;
        private AsyncOperation asyncOp;
        
        /// <summary>
        /// Raw data: taken from a TextAsset in Load, or streamed into a buffer allocated in
        /// OnProgress; set to null once a bundle has been opened from it.
        /// </summary>
        public byte[] bytes;
        public FileStream resourceFile;
        public string fileHash;
        public ResourceLoader.State state;
        public readonly string url;
        public readonly ulong id;
        public int priority;
        
        private Resource.Type resourceType;

        public void AddFlag(ResourceLoader.Flags flags) {
            this.flags |= flags;
        }

        /// <summary>
        /// The subscription is added before Load runs because a hit in Unity's Resources completes
        /// synchronously, so FinishLoading and the callbacks can run before this constructor
        /// returns.
        /// </summary>
        public ResourceLoader(string url, Resource.Type resourceType, ResourceLoader.Flags flags, int priority, object callback, out Subscription subscription) {
            this.priority = priority;
            this.flags = flags;
            this.url = url;
            this.id = ResourceManager.GetResourceID(url);
            this.resourceType = resourceType;

            subscription = new Subscription(this, callback);
            subscriptions.Add(subscription);
            this.Load();
        }

        /// <summary>
        /// Progress in the same units as absoluteWeight, chosen by phase. Example: a 1000-byte
        /// bundle with 400 bytes downloaded gives 400 * 0.7 = 280; after downloading, while opening
        /// with asyncOp.progress 0.5, it gives (0.7 + 0.5 * 0.2) * 1000 = 800.
        /// </summary>
        public float AbsoluteProgress() {
            switch (this.state) {
                case State.Downloading:
                    return bytesLoaded * downloadingWeight;
                case State.LoadingFromCache:
                    return bytesLoaded * loadingfromCacheWeight;
                case State.Initialization:
                    // The conditional binds loosest, so the whole sum is the false branch; a
                    // cached load reports a flat 0.3 * totalSize.
                    return (wasCached ? loadingfromCacheWeight : downloadingWeight + asyncOp.progress * initializingWeight) * totalSize;
                case State.Intermediate:
                    return (wasCached ? loadingfromCacheWeight : downloadingWeight + initializingWeight) * totalSize;
                case State.Instantiation:
                    return (wasCached ? loadingfromCacheWeight : downloadingWeight + initializingWeight + asyncOp.progress * instantiationWeight) * totalSize;
                case State.Finished:
                    return this.absoluteWeight;
                default:
                    return 0f;
            }
        }

        public float AbsoluteWeight() {
            return this.absoluteWeight;
        }

        /// <summary>
        /// Fraction complete: for the 1000-byte bundle, absoluteWeight is 1000, so 800 units report
        /// 0.8; Finished returns absoluteWeight itself and so reports 1.
        /// </summary>
        public float Progress() {
            if (this.absoluteWeight > 0f) {
                return this.AbsoluteProgress() / this.absoluteWeight;
            }
            return 0f;
        }

        public Subscription AddSubscription(object callback) {
            Subscription subscription = new Subscription(this, callback);
            this.subscriptions.Add(subscription);
            return subscription;
        }

        /// <summary>
        /// Marks each subscription as not loading but leaves it in the list; the next Streaming
        /// call prunes them and, unless LoadWithoutSubscriptions is set, aborts the request.
        /// </summary>
        public void DropLoading() {
            if ((this.flags & ResourceLoader.Flags.DontDropOnSceneChange) != 0) {
                return;
            }
            foreach (Subscription subscription in this.subscriptions) {
                subscription.Unsubscribe();
            }
        }

        /// <summary>
        /// Maps a download URL to a Resources path: the configured resourceUrl prefix becomes
        /// content_android/ and every .xml or .png is removed, so resourceUrl + ui/icon.png becomes
        /// content_android/ui/icon.
        /// </summary>
        static string GetResourcePath(string url) {
            string path = url.Replace(GameConfig.ConfigStorage.resourceUrl, "content_android/");
            return Regex.Replace(path, @"\.xml|\.png", "");
        }

        /// <summary>
        /// Bytes, AssetBundle and Scene look for a TextAsset and still pass through CreateResource;
        /// textures finish directly. A miss or another type falls through to the cache when
        /// ResourceManager reports it ready and DontCache is clear, else to Download.
        /// </summary>
        void Load() {
            switch (this.resourceType) {
                case Resource.Type.Bytes:
                case Resource.Type.AssetBundle:
                case Resource.Type.Scene:
                    var asset = UnityEngine.Resources.Load<TextAsset>(GetResourcePath(url));
                    ClientMonitor.logger.Trace(LogTag.Resource, "Try load from resources: " + GetResourcePath(url), this.id);
                    if (asset) {
                        ClientMonitor.logger.Trace(LogTag.Resource, "Loaded from resources: " + url, this.id);
                        this.bytes = asset.bytes;
                        this.CreateResource();
                        return;
                    }
                    break;
                case Resource.Type.Texture:
                    var texture = UnityEngine.Resources.Load<Texture2D>(GetResourcePath(url));
                    if (texture) {
                        ClientMonitor.logger.Trace(LogTag.Resource, "Loaded from resources: " + url, this.id);
                        this.FinishLoading(texture);
                        return;
                    }
                    break;
            }
            if (ResourceManager.instance.CacheIsReady && (this.flags & ResourceLoader.Flags.DontCache) == 0) {
                ResourceManager.instance.LoadFromCache(this);
                return;
            }
            this.Download();
        }

        public void Download() {
            wasCached = false;
            ClientMonitor.logger.Trace(LogTag.Resource, "create http request " + this.url, this.id);
            this.SendRequest();
        }

        /// <summary>
        /// Builds a fresh request for each attempt. The Range header starts at bytesLoaded, so a
        /// retry resumes after data already copied (0 on the first try); the body reaches Streaming
        /// in 256 KiB fragments and sizes reach OnProgress.
        /// </summary>
        void SendRequest() {
            HTTPRequest request = new HTTPRequest(new Uri(this.url), new OnRequestFinishedDelegate(this.Streaming)) {
                OnStartLoading = delegate {
                    ClientMonitor.logger.Trace(LogTag.ResourceInProgress, DownloadingMessage, this.id);
                },
                OnProgress = new OnDownloadProgressDelegate(this.OnProgress),
                UseStreaming = true, StreamFragmentSize = 256 * 1024, Priority = this.priority
            };
            request.SetRangeHeader(this.bytesLoaded);
            request.Send();
        }

        /// <summary>
        /// Resets flags to None as well, so LoadWithoutSubscriptions no longer holds a running
        /// download and it is aborted on its next Streaming call.
        /// </summary>
        public void Clear() {
            foreach (Subscription subscription in this.subscriptions) {
                subscription.Unsubscribe();
            }
            this.subscriptions.Clear();
            this.flags = ResourceLoader.Flags.None;
        }

        /// <summary>
        /// Runs for each batch of streamed data. It prunes finished or dropped subscriptions, stops
        /// the request when nobody waits, retries bad responses, appends fragments into bytes, and
        /// when streaming ends caches the data and builds the resource.
        /// </summary>
        void Streaming(HTTPRequest request, HTTPResponse response) {
            this.subscriptions.RemoveAll(s => !s.Loading);
            if (request.State == HTTPRequestStates.Aborted) {
                return;
            }
            if (this.subscriptions.Count == 0 && (this.flags & ResourceLoader.Flags.LoadWithoutSubscriptions) == 0) {
                if (request.State == HTTPRequestStates.Processing) {
                    request.Abort();
                }
                request.Dispose();
                return;
            }
            // Status 200, 206 and 304 count as success; anything else, or no response, is a
            // failure. With maxDownloadingTryCount 3, the first two failures resend the request
            // and the third logs an error and clears the loader.
            if (response == null || (response.StatusCode != 200 && response.StatusCode != 304 && response.StatusCode != 206)) {
                this.currentDownloadingAttempt++;
                if (this.currentDownloadingAttempt < GameConfig.ConfigStorage.maxDownloadingTryCount) {
                    ClientMonitor.logger.Trace(LogTag.ResourceFinished, $"Downloading failed. url: {url}, status: {response?.StatusCode ?? 0}" , this.id);
                    request.Dispose();
                    this.SendRequest();
                    return;
                }
                ClientMonitor.logger.Error(LogTag.Resource, $"Downloading faield. url: {this.url}, status: {response?.StatusCode ?? 0}", this.id);
                if (request.State == HTTPRequestStates.Processing) {
                    request.Abort();
                }
                request.Dispose();
                this.Clear();
                return;
            }
            List<byte[]> fragments = response.GetStreamedFragments();
            if (fragments != null) {
                foreach (byte[] frag in fragments) {
                    // A fragment must fit in the space left in the buffer sized by OnProgress;
                    // data arriving before that buffer exists, or overflowing it, ends the load.
                    if (this.bytes == null || frag.Length > this.bytes.Length - this.bytesLoaded) {
                        ClientMonitor.logger.Error(LogTag.Resource, $"Downloaded data exceeds expected size. url: {this.url}, size: {this.bytes?.Length ?? 0}", this.id);
                        if (request.State == HTTPRequestStates.Processing) {
                            request.Abort();
                        }
                        request.Dispose();
                        this.Clear();
                        return;
                    }
                    System.Array.Copy(frag, 0, this.bytes, this.bytesLoaded, frag.Length);
                    this.bytesLoaded += frag.Length;
                }
            }
            if (response.IsStreamingFinished) {
                ClientMonitor.logger.Trace(LogTag.ResourceFinished, DownloadingMessage, this.id);
                if (request.State == HTTPRequestStates.Processing) {
                    request.Abort();
                }
                request.Dispose();

                if (ResourceManager.instance.CacheIsReady && (this.flags & ResourceLoader.Flags.DontCache) == 0) {
                    ResourceManager.instance.SaveToCache(this);
                }
                this.CreateResource();
            }
        }

        /// <summary>
        /// Records the reported size. On the first report only, it enters Downloading, allocates
        /// the whole buffer and sets absoluteWeight to 0.7 per byte, or 1.0 per byte for bundles
        /// and scenes. A failed allocation is logged as lack of memory and clears the loader.
        /// </summary>
        void OnProgress(HTTPRequest originalRequest, int downloaded, int downloadLength) {
            this.totalSize = downloadLength;
            try {
                if (this.bytes == null) {
                    ClientMonitor.logger.Trace(LogTag.Resource, "first chunk downloaded " + this.url, this.id);
                    this.state = State.Downloading;
                    this.bytes = new byte[downloadLength];
                    this.absoluteWeight = downloadLength * downloadingWeight;
                    if (resourceType == Resource.Type.AssetBundle || resourceType == Resource.Type.Scene) {
                        this.absoluteWeight += downloadLength * loadingfromCacheWeight;//Downloading + Loading from cache 
                    }
                }
            } catch {
                string message = $"Not enough memory for \"{url}\" (size: {downloadLength})";
                ClientMonitor.logger.Error(LogTag.Resource, message, this.id);
                Debug.LogError(message);
                this.Clear();
            }
        }

        /// <summary>
        /// Bundles and scenes are queued as coroutines on ResourceManager with this loader's
        /// priority and finish later; textures and raw bytes finish at once.
        /// </summary>
        public void CreateResource() {
            switch (this.resourceType) {
                case Resource.Type.AssetBundle:
                    ResourceManager.EnqueueInitializing(LoadAssetBundle(), this.priority);
                    break;
                case Resource.Type.Texture:
                    this.LoadTexture();
                    break;
                case Resource.Type.Bytes:
                    this.FinishLoading(this.bytes);
                    break;
                case Resource.Type.Scene:
                    ResourceManager.EnqueueSceneInitializing(this.LoadScene(), this.priority);
                    break;
            }
        }

        /// <summary>
        /// LoadImage decodes the bytes and resizes the 0x0 texture to the image; the texture is
        /// named after its URL before it is stored and delivered.
        /// </summary>
        void LoadTexture() {
            var tex = new Texture2D(0, 0);
            if (tex.LoadImage(this.bytes)) {
                tex.name = url;
                this.FinishLoading(tex);
                return;
            }
            ClientMonitor.logger.Fatal(LogTag.Resource, "Could not load texture! Unknown texture format!", this.id);
        }

        /// <summary>
        /// Opens the bundle from memory, reads a TextAsset named ContentName that lists one asset
        /// name per line, loads each named asset in turn and delivers them as an Object[] in list
        /// order. Every exit after the bundle opens sets ResourceManager's
        /// currentLoadingAssetBundle back to null; failures unload with true, destroying assets
        /// already loaded, and set Failed without calling any callback.
        /// </summary>
        IEnumerator LoadAssetBundle() {
            this.state = State.Initialization;
            ClientMonitor.logger.Trace(LogTag.ResourceInProgress, LoadingAssetbundleMessage, this.id);
            var request = AssetBundle.LoadFromMemoryAsync(this.bytes);
            this.asyncOp = request;
            yield return this.asyncOp;
            ClientMonitor.logger.Trace(LogTag.ResourceFinished, LoadingAssetbundleMessage, this.id);
            this.bytes = null;
            ResourceManager.instance.currentLoadingAssetBundle = request.assetBundle;

            if (ResourceManager.instance.currentLoadingAssetBundle == null) {
                string message = $"Could not load AssetBundle \"{url}\"! Use \"Asset Exporter\" for building valid AssetBundle!";
                ClientMonitor.logger.Fatal(LogTag.Resource, message, this.id);
                Debug.LogError(message);
                this.bytes = null;
                this.state = ResourceLoader.State.Failed;
                yield break;
            }
            
            this.state = State.Intermediate;
            var contentRequest = ResourceManager.instance.currentLoadingAssetBundle.LoadAssetAsync<TextAsset>("ContentName");
            yield return contentRequest;
            var xml = contentRequest.asset as TextAsset;
            if (xml == null) {
                ClientMonitor.logger.Fatal(LogTag.Resource, "Could not load asset \"ContentName\" from AssetBundle! Use \"Asset Exporter\" for building valid AssetBundle!", this.id);
                Debug.LogError("Could not load asset \"ContentName\" from AssetBundle! Use \"Asset Exporter\" for building valid AssetBundle!");
                ResourceManager.instance.currentLoadingAssetBundle.Unload(true);
                ResourceManager.instance.currentLoadingAssetBundle = null;
                this.bytes = null;
                this.state = ResourceLoader.State.Failed;
                yield break;
            }
            var xmlReader = new StringReader(xml.text);
            var assetNames = new List<string>();
            string name;
            // A blank line in the list becomes an empty name and fails the whole bundle below.
            while ((name = xmlReader.ReadLine()) != null) {
                assetNames.Add(name);
            }

            var results = new List<UnityEngine.Object>();
            this.state = State.Instantiation;
            foreach (string assetName in assetNames) {
                string name1 = assetName;
                if (String.IsNullOrEmpty(name1)) {
                    ClientMonitor.logger.Fatal(LogTag.Resource, "Could not load asset name from AssetBundle! Use \"Asset Exporter\" for building valid AssetBundle!", this.id);
                    Debug.LogError("Could not load asset name from AssetBundle! Use \"Asset Exporter\" for building valid AssetBundle!");
                    ResourceManager.instance.currentLoadingAssetBundle.Unload(true);
                    ResourceManager.instance.currentLoadingAssetBundle = null;
                    this.bytes = null;
                    this.state = ResourceLoader.State.Failed;
                    yield break;
                }
                ClientMonitor.logger.Trace(LogTag.ResourceInProgress, LoadingAssetFromAssetbundleMessage, this.id);
                var loadingRequest = ResourceManager.instance.currentLoadingAssetBundle.LoadAssetAsync(name1);
                this.asyncOp = loadingRequest;
                yield return this.asyncOp;
                ClientMonitor.logger.Trace(LogTag.ResourceFinished, LoadingAssetFromAssetbundleMessage, this.id);
                if (loadingRequest.asset == null) {
                    string message = $"Could not load asset \"{name1}\" from AssetBundle! Use \"Asset Exporter\" for building valid AssetBundle!";
                    ClientMonitor.logger.Fatal(LogTag.Resource, message, this.id);
                    Debug.LogError(message);
                    ResourceManager.instance.currentLoadingAssetBundle.Unload(true);
                    ResourceManager.instance.currentLoadingAssetBundle = null;
                    this.bytes = null;
                    this.state = ResourceLoader.State.Failed;
                    yield break;
                }
                var result = loadingRequest.asset;
                results.Add(result);
            }

            // Unload(false) frees the bundle but keeps the loaded assets alive for the callbacks.
            ResourceManager.instance.currentLoadingAssetBundle.Unload(false);
            ResourceManager.instance.currentLoadingAssetBundle = null;
            var results1 = results.ToArray();
            this.state = State.Finished;
            this.FinishLoading(results1);
        }
        
        /// <summary>
        /// Calls DropAllLoaders first, opens the bundle, then loads the scene named after the URL.
        /// On success it calls the subscriptions with the scene name and removes the scene loader
        /// instead of going through FinishLoading, so nothing is saved as a resource.
        /// </summary>
        IEnumerator LoadScene() {
            ResourceManager.DropAllLoaders();
            this.state = State.Initialization;
            ClientMonitor.logger.Trace(LogTag.ResourceInProgress, LoadingAssetbundleMessage, this.id);
            AssetBundleCreateRequest request = AssetBundle.LoadFromMemoryAsync(this.bytes);
            this.asyncOp = request;
            yield return this.asyncOp;
            ResourceManager.instance.currentLoadingAssetBundle = request.assetBundle;
            ClientMonitor.logger.Trace(LogTag.ResourceFinished, LoadingAssetbundleMessage, this.id);
            this.bytes = null;
            if (ResourceManager.instance.currentLoadingAssetBundle == null) {
                string bundleMessage = $"Could not load AssetBundle \"{url}\"! Use \"Asset Exporter\" for building valid AssetBundle!";
                ClientMonitor.logger.Fatal(LogTag.ResourceScene, bundleMessage, this.id);
                Debug.LogError(bundleMessage);
                this.state = State.Failed;
                yield break;
            }
            // The name is the text between the last '/' and the last '.', so a URL ending in
            // maps/Forest.unity3d gives Forest; the URL needs a '.' after its last '/'.
            int startIndex = this.url.LastIndexOf('/') + 1;
            int lastIndex = this.url.LastIndexOf('.');
            string sceneName = this.url.Substring(startIndex, lastIndex - startIndex);
            this.state = State.Instantiation;
            ClientMonitor.logger.Trace(LogTag.ResourceInProgress, LoadingAssetFromAssetbundleMessage, this.id);
            var loadingRequest = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
            this.asyncOp = loadingRequest;
            // LoadSceneAsync returns null when no scene of that name is available, so the bundle
            // is unloaded with its contents and the loader fails.
            if (loadingRequest == null) {
                string message = "Could not load scene: Scene with name: " + sceneName + " could not be found in AssetBundle!";
                ClientMonitor.logger.Fatal(LogTag.ResourceScene, message, this.id);
                Debug.LogError(message);
                this.state = State.Failed;
                ClientMonitor.logger.Trace(LogTag.ResourceFinished, LoadingAssetFromAssetbundleMessage, this.id);
                ResourceManager.instance.currentLoadingAssetBundle.Unload(true);
                ResourceManager.instance.currentLoadingAssetBundle = null;
            }
            else {
                yield return this.asyncOp;
                ClientMonitor.logger.Trace(LogTag.ResourceFinished, LoadingAssetFromAssetbundleMessage, this.id);
                ResourceManager.instance.currentLoadingAssetBundle.Unload(false);
                ResourceManager.instance.currentLoadingAssetBundle = null;

                this.state = State.Finished;
                ClientMonitor.logger.Trace(LogTag.Resource, "calling scene loading callbacks", this.id);
                this.CallCallbacks(sceneName);
                ResourceManager.RemoveSceneLoader();
            }
        }

        /// <summary>
        /// Delivers to each subscription still loading; CallCallback clears Loading, so a later
        /// call skips it.
        /// </summary>
        void CallCallbacks<T>(T resource) {
            foreach (Subscription subscription in this.subscriptions) {
                if (subscription.Loading) {
                    subscription.CallCallback(url, resource);
                }
            }
        }

        /// <summary>
        /// Unless DontSave is set, the result is stored in ResourceManager under the URL; with
        /// DontSave the loader is only removed. Callbacks run after that step.
        /// </summary>
        void FinishLoading<T>(T resource) {
            state = State.Finished;
            if ((this.flags & ResourceLoader.Flags.DontSave) != 0) {
                ResourceManager.RemoveLoader(this.url);
            } else {
                ResourceManager.SaveResource(this.url, resource);
            }

            ClientMonitor.logger.Trace(LogTag.Resource, "loading callbacks " + this.url, this.id);
            this.CallCallbacks(resource);
        }
    }
}
