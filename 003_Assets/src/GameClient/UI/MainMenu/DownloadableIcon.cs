/*
 * Shows a PNG item icon in a RawImage, loaded from the configured resource URL, with a preloader
 * object visible while the texture loads. Awake hides the image and creates the preloader, so it
 * must run before either DownloadIcon overload. Each DownloadIcon call drops the previous
 * subscription, starts a frame timer and asks ResourceManager for the texture. When the texture
 * arrives, the callback hides the preloader, stops the timer, fits the aspect ratio to the
 * texture, and either fades the icon in or sets it at once. OnDestroy drops any pending
 * subscription.
 */
using UnityEngine;
using System.Collections;
using GameClient.Resources;
using UnityEngine.UI;
using Common;

namespace GameClient.UI.MainMenu
{
    [RequireComponent(typeof(RawImage))]
    [RequireComponent(typeof(AspectRatioFitter))]
    public class DownloadableIcon : MonoBehaviour
    {
        /// <summary>
        /// Final tint of the shown icon; its alpha is also the value the fade-in stops at.
        /// </summary>
        public Color Color = Color.white;

        private AspectRatioFitter aspectRatioFitter;
        /// <summary>
        /// Static, so the prefab is loaded from Resources once and shared by every icon instance.
        /// </summary>
        private static GameObject preloaderPrefab;
        private GameObject preloader;
        private RawImage image;
        private Resources.Subscription imageSubscription;
        /// <summary>
        /// Seconds since the timer was last started; read when the texture arrives to decide
        /// whether to fade.
        /// </summary>
        private float imageDownloadingTime;
        private Coroutine downloadingTimerCoroutine;

        public void Awake()
        {
            if (preloaderPrefab == null)
            {
                preloaderPrefab = UnityEngine.Resources.Load<GameObject>("Prefabs/UI/MainMenu/Preloader");
            }

            aspectRatioFitter = gameObject.GetComponent<AspectRatioFitter>();
            if (aspectRatioFitter == null)
            {
                Debug.LogError("There is no AspectRatioFitter component attached");
            }

            image = gameObject.GetComponent<RawImage>();
            if (image == null)
            {
                Debug.LogError("There is no RawImage component attached");
            }

            // The icon starts fully transparent so nothing shows until a texture is set, and
            // raycasts are off so it does not catch clicks.
            image.color = new Color32(255, 255, 255, 0);
            image.raycastTarget = false;

            InstantiatePreloader();
        }

        public void DownloadIcon(BaseItemInfo item)
        {
            if (item != null)
            {
                if (imageSubscription != null)
                {
                    imageSubscription.Unsubscribe();
                }

                // A coroutine cannot start on an inactive object, so the timer is skipped there
                // and imageDownloadingTime keeps its previous value.
                if (isActiveAndEnabled)
                {
                    downloadingTimerCoroutine = StartCoroutine(DownloadingTimer());
                }

                string imageLink = ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, item.Name, item.ResourceType, ResourceFormat.Png);
                preloader.SetActive(true); 

                imageSubscription = ResourceManager.LoadTexture(imageLink, ResourceLoader.Flags.UI, delegate(string resourceUrl, Texture2D texture)
               {
                   // Unity's overloaded null check is true once this component is destroyed, so a
                   // late callback does not touch destroyed objects.
                   if (this != null)
                   {
                       preloader.SetActive(false);

                       if (downloadingTimerCoroutine != null)
                       {
                           StopCoroutine(downloadingTimerCoroutine);
                       }

                       // Fading needs a coroutine, so an inactive icon gets the texture applied at
                       // once instead.
                       if (isActiveAndEnabled)
                       {
                           StartCoroutine(ShowItemImageSmoothly(texture));
                       }
                       else
                       {
                           ShowItemImage(texture);
                       }
                   }
               });
            }
        }

        /// <summary>
        /// Same flow as the BaseItemInfo overload, but the name and resource type are passed
        /// directly; a null or empty name does nothing.
        /// </summary>
        public void DownloadIcon(string itemName, ResourceType resourceType)
        {
            if (!string.IsNullOrEmpty(itemName))
            {
                if (imageSubscription != null)
                {
                    imageSubscription.Unsubscribe();
                }

                if (isActiveAndEnabled)
                {
                    downloadingTimerCoroutine = StartCoroutine(DownloadingTimer());
                }
                   
                string imageLink = ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, itemName, resourceType, ResourceFormat.Png);
                preloader.SetActive(true);               

                imageSubscription = ResourceManager.LoadTexture(imageLink, ResourceLoader.Flags.UI, delegate (string resourceUrl, Texture2D texture)
                {
                    if (this != null)
                    {
                        preloader.SetActive(false);

                        if (downloadingTimerCoroutine != null)
                        {
                            StopCoroutine(downloadingTimerCoroutine);
                        }

                        if (isActiveAndEnabled)
                        {
                            StartCoroutine(ShowItemImageSmoothly(texture));
                        }
                        else
                        {
                            ShowItemImage(texture);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Only makes the icon transparent; the texture and any pending download are left as they
        /// are.
        /// </summary>
        public void HideIcon()
        {
            image.color = new Color32(255, 255, 255, 0);
        }

        private IEnumerator ShowItemImageSmoothly(Texture2D iconTexture)
        {
            // Example: a 256x128 texture gives 2.0, which the fitter uses to size the RawImage.
            float textureAspectRatio = (float)iconTexture.width / (float)iconTexture.height;
            aspectRatioFitter.aspectRatio = textureAspectRatio;
            image.texture = iconTexture;

            // Loads that finished within 0.2 seconds appear at once; slower ones fade in.
            if (imageDownloadingTime > 0.2f)
            {
                while (image.color.a < Color.a)
                {
                    // Alpha grows by one per second of frame time, so at 60 fps it takes about 60
                    // frames to reach 1; the colour stays white during the fade and becomes Color
                    // only at the end.
                    image.color = new Color(1f, 1f, 1f, image.color.a + Time.deltaTime * 1.0f);
                    yield return null;
                }
                image.color = Color;
            }
            else
            {
                image.color = Color;
            }
        }

        private void ShowItemImage(Texture2D iconTexture)
        {
            float textureAspectRatio = (float)iconTexture.width / (float)iconTexture.height;
            aspectRatioFitter.aspectRatio = textureAspectRatio;
            image.texture = iconTexture;

            image.color = Color;
        }

        /// <summary>
        /// Runs until the load callback stops it, adding each frame's deltaTime.
        /// </summary>
        private IEnumerator DownloadingTimer()
        {
            imageDownloadingTime = 0;

            while (true)
            {
                imageDownloadingTime += Time.deltaTime;
                yield return null;
            }
        }

        private void InstantiatePreloader()
        {
            preloader = GameObject.Instantiate(preloaderPrefab) as GameObject;
            // Passing false keeps the prefab's local layout under the icon instead of its world
            // position.
            preloader.transform.SetParent(gameObject.transform, false);
            preloader.SetActive(false);
        }

        void OnDestroy()
        {
            // Drops the pending texture subscription along with the icon.
            if (imageSubscription != null)
            {
                imageSubscription.Unsubscribe();
            }
        }
    }
}
