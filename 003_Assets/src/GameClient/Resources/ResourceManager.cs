/*
 * Downloads, caches and hands out game resources, and runs queued loading coroutines one at a
 * time. At startup a hash list is fetched and parsed; a resource is cached on disk under its hash,
 * and cached files whose hash is not listed are deleted. Async cache reads and writes are started
 * by LoadFromCache and SaveToCache and polled in Update until they finish. Load merges repeated
 * requests for one url into a single loader, answers at once from finished resources, and keeps at
 * most one scene loader. Initializers are kept sorted by priority, and a single endless coroutine
 * takes the highest one once the scene or match state allows it.
 */
using GameClient.Managers.Game;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BestHTTP;
using Common.Debug;
using UnityEngine;


namespace GameClient.Resources
{
	/// <summary>
	/// Singleton component: the static helpers all go through instance, so they need Awake to have
	/// run first.
	/// </summary>
	public class ResourceManager : MonoBehaviour
	{
		static public ResourceManager instance { get; private set; }

		private const string cacheFolder = "/cache/";

		/// <summary>
		/// Maps the full resource url to its hash; the hash is also the cache file name.
		/// </summary>
		private Dictionary<string, string> resourceHashes = new Dictionary<string, string>();

		private List<IAsyncResult> readResults = new List<IAsyncResult>();
		private List<IAsyncResult> writeResults = new List<IAsyncResult>();

		void InitializeCache()
		{
			ClientMonitor.logger.Trace(LogTag.RESOURCE, "Cache directory: " + Application.persistentDataPath);
			// The list itself is never stored in the cache; CacheResourcesList runs when it
			// arrives, and only then does CacheIsReady become true.
			LoadBytes(GameConfig.ConfigStorage.resourceUrl + "md5.json", ResourceLoader.Flags.DontSaveAndDontCache, CacheResourcesList);
		}

		public bool CacheIsReady { get; private set; }

		/// <summary>
		/// Each byte position goes into the current slot of indexes, so a slot stops changing only
		/// when a single quote is found and the next slot is used; after four quotes, the text
		/// between quotes 1 and 2 is the name and between quotes 3 and 4 the hash. For 'a.png':'ff'
		/// the quotes are at 0, 6, 8 and 11, giving "a.png" and "ff". A repeated name makes
		/// Dictionary.Add throw.
		/// </summary>
		void CacheResourcesList(string url, byte[] data)
		{
			int[] indexes = new int[4];
			var index = 0;

			for (int i = 0; i < data.Length; i++)
			{
				var b = data[i];
				indexes[index] = i;

				if (b == '\'')
				{
					index++;

					if (index == 4)
					{
						index = 0;

						var fileName = Encoding.UTF8.GetString(data, indexes[0] + 1, indexes[1] - indexes[0] - 1);
						var fileHash = Encoding.UTF8.GetString(data, indexes[2] + 1, indexes[3] - indexes[2] - 1);

						resourceHashes.Add(GameConfig.ConfigStorage.resourceUrl + fileName, fileHash);
					}
				}
			}

			var id = GetResourceID(url);

			ClientMonitor.logger.Trace(LogTag.RESOURCE, "resource list loaded", id);

			string folder = Application.persistentDataPath + cacheFolder;

			if (Directory.Exists(folder))
			{
				var files = Directory.GetFiles(folder);

				foreach (var file in files)
				{
					// The part after the last '/' is the cached file's name, which is compared
					// with the listed hash values, not with urls.
					var i = file.LastIndexOf('/') + 1;
					var fileName = file.Substring(i);

					if (!resourceHashes.ContainsValue(fileName))
					{
						File.Delete(file);
						ClientMonitor.logger.Trace(LogTag.RESOURCE, "depricated file deleted: " + file);
					}
				}
			}

			CacheIsReady = true;
		}

		public void LoadFromCache(ResourceLoader loader)
		{
			// TryGetValue sets loader.fileHash even on a miss (to null), and a url with no listed
			// hash or no cached file is downloaded instead.
			if (resourceHashes.TryGetValue(loader.url, out loader.fileHash))
			{
				string folder = Application.persistentDataPath + cacheFolder;
				var fileName = folder + loader.fileHash;
				
				if (File.Exists(fileName))
				{				
					loader.resourceFile = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
					loader.bytes = new byte[loader.resourceFile.Length];
					ClientMonitor.logger.Trace(LogTag.RESOURCE_CACHE, loader.LoadingFromCacheMessage, loader.id);
					// The loader is passed as the async state so that Update can find its stream
					// and buffer when the read completes.
					var ar = loader.resourceFile.BeginRead(loader.bytes, 0, loader.bytes.Length, null, loader);
					readResults.Add(ar);
					return;
				}
			}

			loader.Download();
		}

		/// <summary>
		/// Only urls in the hash list are written, and an existing file with that hash is never
		/// rewritten.
		/// </summary>
		public void SaveToCache(ResourceLoader loader)
		{
			if (resourceHashes.TryGetValue(loader.url, out loader.fileHash))
			{
				string folder = Application.persistentDataPath + cacheFolder;

				if (!Directory.Exists(folder))
				{
					Directory.CreateDirectory(folder);
				}

				ClientMonitor.logger.Trace(LogTag.RESOURCE, "cache resource " + loader.url, loader.id);

				var fileName = folder + loader.fileHash;

				if (!File.Exists(fileName))
				{
					loader.resourceFile = File.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.None);
					var ar = loader.resourceFile.BeginWrite(loader.bytes, 0, loader.bytes.Length, null, loader);
					writeResults.Add(ar);
				}
			}
		}

		void Update()
		{
			// Finished reads close the stream before CreateResource builds the resource from
			// loader.bytes; unfinished ones stay in the list for the next frame.
			readResults.RemoveAll(r =>
			{
				var loader = r.AsyncState as ResourceLoader;

				if (r.IsCompleted)
				{
					ClientMonitor.logger.Trace(LogTag.RESOURCE_CACHE_FINISHED, loader.LoadingFromCacheMessage, loader.id);
					loader.resourceFile.Close();
					loader.resourceFile = null;
					ClientMonitor.logger.Trace(LogTag.RESOURCE, "finished loading from cache " + loader.url, loader.id);
					loader.CreateResource();
					return true;
				}

				return false;
			});

			writeResults.RemoveAll(r =>
				{
					if (r.IsCompleted)
					{
						var loader = r.AsyncState as ResourceLoader;
						loader.resourceFile.Close();
						loader.resourceFile = null;
						ClientMonitor.logger.Trace(LogTag.RESOURCE, "finished caching " + loader.url, loader.id);
						return true;
					}

					return false;
				});
		}

		/// <summary>
		/// EndRead and EndWrite wait for any pending operation; files whose write was still tracked
		/// are deleted, so a later LoadFromCache will not find them and will download again.
		/// </summary>
		void OnDestroy()
		{
			foreach (var ar in readResults)
			{
				var loader = ar.AsyncState as ResourceLoader;
				ClientMonitor.logger.Trace(LogTag.RESOURCE_CACHE_FINISHED, loader.LoadingFromCacheMessage, loader.id);
				loader.resourceFile.EndRead(ar);
				loader.resourceFile.Close();
			}

			foreach (var ar in writeResults)
			{
				var loader = ar.AsyncState as ResourceLoader;
				loader.resourceFile.EndWrite(ar);
				loader.resourceFile.Close();

				var fileName = Application.persistentDataPath + cacheFolder + loader.fileHash;
				File.Delete(fileName);
			}
		}

		/// <summary>
		/// Loaders in progress, keyed by url; SaveResource moves a url from here into resources.
		/// </summary>
		private Dictionary<string, ResourceLoader> loaders = new Dictionary<string, ResourceLoader>();
		private Dictionary<string, Resource> resources = new Dictionary<string, Resource>();

		static public Dictionary<string, Sprite> hudSprites;

		/// <summary>
		/// Filled by GetResourceID as urls are first seen.
		/// </summary>
		private Dictionary<string, ulong> resourceIDs = new Dictionary<string, ulong>();

		private ResourceLoader sceneLoader;

		static public ResourceLoader SceneLoader { get { return instance.sceneLoader; } }

		private bool allowSceneLoading = true;

		static public bool AllowSceneLoading { get { return instance.allowSceneLoading; } set { instance.allowSceneLoading = value; } }

		/// <summary>
		/// Dictionary.Add throws if the url already has a saved resource.
		/// </summary>
		static public void SaveResource(string url, object resource)
		{
			instance.resources.Add(url, new Resource {
				resource = resource
			});

			instance.loaders.Remove(url);
		}

		static public void RemoveLoader(string url)
		{
			instance.loaders.Remove(url);
		}

		/// <summary>
		/// Needs a current scene loader, since its url is read.
		/// </summary>
		static public void RemoveSceneLoader()
		{
			instance.loaders.Remove(instance.sceneLoader.url);
			instance.sceneLoader = null;
		}

		/// <summary>
		/// Kept in ascending priority order by EnqueueInitializing; InitializeResources takes from
		/// the end.
		/// </summary>
		private List<KeyValuePair<int, IEnumerator>> initializers = new List<KeyValuePair<int, IEnumerator>>();

		public AssetBundle currentLoadingAssetBundle;

		private float deathTime;

		/// <summary>
		/// Returns true straight away with no match; with a match it is true only after 0.7
		/// unscaled seconds in a row with no local avatar id or no avatar description, about 42
		/// frames at 60 fps. Any frame with a described local avatar resets the timer.
		/// </summary>
		private bool AllowInitResource()
		{
			if (GameMatch.instance == null)
			{
				deathTime = 0f;

				return true;
			}

			bool allowInit = GameMatch.instance.localAvatarID == 0 ||
				GameMatch.instance.GetManager<AvatarManager>().LocalAvatarDescription == null;

			if (!allowInit)
			{
				deathTime = 0f;

				return false;
			}

			deathTime += Time.unscaledDeltaTime;

			return deathTime >= 0.7f;
		}

		void Awake()
		{
			// The sprite table is static, so it is filled only once even when more instances wake;
			// a repeated sprite name makes Add throw.
			if (hudSprites == null)
			{
				hudSprites = new Dictionary<string, Sprite>();

				var hudAtlas = UnityEngine.Resources.LoadAll<Sprite>("Sprites/UI/HUD/HUD");

				foreach (var sprite in hudAtlas)
				{
					hudSprites.Add(sprite.name, sprite);
				}
			}

			// Only the first instance starts the cache and the initializer loop.
			if (instance != null)
			{
				return;
			}

			instance = this;

			// Allows BestHTTP up to four parallel connections to one server.
			HTTPManager.MaxConnectionPerServer = 4;

			// Instance is set first because InitializeCache calls the static LoadBytes.
			InitializeCache();

			StartCoroutine(InitializeResources());
		}

		void OnApplicationQuit()
		{
			StopAllCoroutines();

			if (currentLoadingAssetBundle != null)
			{
				currentLoadingAssetBundle.Unload(true);
			}
		}

		/// <summary>
		/// Inserts in front of the first entry with a higher priority, so among equal priorities
		/// the newest ends up last. With [0, 5, 5], a new 5 goes to the end and is taken first.
		/// </summary>
		public static void EnqueueInitializing(IEnumerator initializer, int priority)
		{
			for (int i = 0; i < instance.initializers.Count; i++)
			{
				var pair = instance.initializers[i];
				if (pair.Key > priority)
				{
					instance.initializers.Insert(i, new KeyValuePair<int, IEnumerator>(priority, initializer));
					return;
				}
			}

			instance.initializers.Add(new KeyValuePair<int, IEnumerator>(priority, initializer));
		}

		private IEnumerator sceneInitizlizer;

		public static void EnqueueSceneInitializing(IEnumerator initializer, int priority)
		{
			instance.sceneInitizlizer = initializer;
			EnqueueInitializing(initializer, priority);
		}

		/// <summary>
		/// StopAllCoroutines ends the loop, the initializer it is waiting on and any other
		/// coroutine on this component before the loop restarts with an empty current bundle.
		/// </summary>
		void ResetInitializer()
		{			
			ClientMonitor.logger.Log(LogTag.RESOURCE, "Reset resource initizlizer");

			StopAllCoroutines();

			if (currentLoadingAssetBundle)
			{
				currentLoadingAssetBundle.Unload(true);
				currentLoadingAssetBundle = null;
			}

			StartCoroutine(InitializeResources());
		}

		IEnumerator InitializeResources()
		{
			while (true)
			{
				var count = initializers.Count;

				if (count > 0)
				{
					var initializer = initializers[count - 1].Value;

					// The scene initializer waits on AllowSceneLoading; any other initializer
					// waits on AllowInitResource.
					if ((initializer == sceneInitizlizer && AllowSceneLoading) ||
						(initializer != sceneInitizlizer && AllowInitResource()))
					{
						initializers.RemoveAt(count - 1);
						// Unity runs the nested enumerator as a coroutine and resumes this loop
						// only when it ends, so initializers never overlap.
						yield return initializer;
					}
					else
					{
						yield return new WaitForEndOfFrame();
					}
				}
				else
				{
					yield return new WaitForEndOfFrame();
				}
			}
		}

		static public void DropAllLoaders()
		{
			foreach (var pair in instance.loaders)
			{
				pair.Value.DropLoading();
			}
		}

		/// <summary>
		/// Ids are given in order from 123: the first new url gets 123, the next 124, and a known
		/// url keeps its id.
		/// </summary>
		static public ulong GetResourceID(string url)
		{
			ulong resourceID;

			if (!instance.resourceIDs.TryGetValue(url, out resourceID))
			{
				resourceID = (ulong) (instance.resourceIDs.Count + 123);
				instance.resourceIDs.Add(url, resourceID);
			}

			return resourceID;
		}

		#region MapResources

		static public Subscription LoadAssets(string url, ResourceLoader.Flags flags, Action<string, UnityEngine.Object[]> callback = null, int priority = 0)
		{			
			return instance.Load(url, Resource.Type.AssetBundle, flags, callback, priority);
		}

		#endregion

		#region CommonResources

		static public Subscription LoadTexture(string url, ResourceLoader.Flags flags, Action<string, Texture2D> callback = null, int priority = 0)
		{			
			return instance.Load(url, Resource.Type.Texture, flags, callback, priority);
		}
		static public Subscription LoadBytes(string url, ResourceLoader.Flags flags, Action<string, byte[]> callback = null, int priority = 0)
		{			
			return instance.Load(url, Resource.Type.Bytes, flags, callback, priority);
		}

		static public void LoadScene(string sceneName, Action<string, string> callback = null, int priority = 0)
		{
			instance.Load(sceneName, Resource.Type.Scene,
				ResourceLoader.Flags.DontDropOnSceneChange | ResourceLoader.Flags.LoadWithoutSubscriptions, callback, priority);
		}

		#endregion

		/// <summary>
		/// callback must be the Action type matching resourceType, since it is cast back to that
		/// type when called.
		/// </summary>
		private Subscription Load(string url, Resource.Type resourceType, ResourceLoader.Flags flags, object callback, int priority)
		{
			if (resourceType == Resource.Type.Scene)
			{
				// Scene "Town" maps to resourceUrl + "scenes/Town/Town.scene".
				var sceneUrl = GameConfig.ConfigStorage.resourceUrl + "scenes/" + url + "/" + url + ".scene";

				if (sceneLoader != null && sceneUrl != sceneLoader.url)
				{
					// Switching scenes while the old one is initializing or instantiating restarts
					// the whole initializer loop; otherwise only its queued scene initializer is
					// removed.
					if(sceneLoader.state == ResourceLoader.State.Initialization || sceneLoader.state == ResourceLoader.State.Instantiation)
					{
						ResetInitializer();
					}
					else if(sceneInitizlizer != null)
					{						
						initializers.RemoveAll(i => i.Value == sceneInitizlizer);
						sceneInitizlizer = null;
					}
					
					sceneLoader.Clear();
					RemoveSceneLoader();
				}

				// A second request for the same scene merges flags, keeps the higher priority and
				// subscribes to the existing loader.
				if (sceneLoader != null)
				{
					sceneLoader.AddFlag(flags);
					sceneLoader.priority = Mathf.Max(sceneLoader.priority, priority);
					return sceneLoader.AddSubscription(callback);
				}

				Subscription subscription;
				sceneLoader = new ResourceLoader(sceneUrl, Resource.Type.Scene,
					flags, priority, callback, out subscription);

				// A loader finished during construction is never registered, and the caller gets
				// no subscription.
				if (sceneLoader.state != ResourceLoader.State.Finished) // if finished will be processed directly
				{
					loaders.Add(sceneUrl, sceneLoader);
					return subscription;
				}
				else
				{
					return null;
				}
			}

			// A resource that is already saved answers the callback at once and returns no
			// subscription.
			if (CheckResourse(callback, url, resourceType)) return null;

			ResourceLoader loader;

			if (loaders.TryGetValue(url, out loader))
			{
				loader.priority = Mathf.Max(loader.priority, priority);
				loader.AddFlag(flags);
				return loader.AddSubscription(callback);
			}

			Subscription newSubscription;
			loader = new ResourceLoader(url, resourceType, flags, priority, callback, out newSubscription);

			if (loader.state != ResourceLoader.State.Finished) // if finished will be processed directly
			{
				loaders.Add(url, loader);
				return newSubscription;
			}

			return null;
		}

		/// <summary>
		/// Scene has no case here, so a saved scene returns true without calling the callback.
		/// </summary>
		private bool CheckResourse(object callback, string url, Resource.Type resourceType)
		{
			Resource resource;

			if (resources.TryGetValue(url, out resource))
			{
				if(callback != null)
				{
					switch (resourceType)
					{
						case Resource.Type.AssetBundle:
							(callback as Action<string, UnityEngine.Object[]>)(url, resource.resource as UnityEngine.Object[]);
							break;						
						case Resource.Type.Texture:
							(callback as Action<string, Texture2D>)(url, resource.resource as Texture2D);
							break;
						case Resource.Type.Bytes:
							(callback as Action<string, byte[]>)(url, resource.resource as byte[]);
							break;
					}
				}

				return true;
			}

			return false;
		}
	}

	public class Resource
	{
		public object resource;

		public enum Type : byte
		{
			Bytes,
			AssetBundle,
			Texture,
			Scene,
		}
	}
}
