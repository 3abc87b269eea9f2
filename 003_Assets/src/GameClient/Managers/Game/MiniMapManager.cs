/*
 * Keeps a scene-wide minimap in step with the local avatar. When a game scene loads,
 * SceneWasLoaded finds the minimap image on the GUI canvas, and CreateLoader fetches the scene's
 * map texture with its world-corner description. The load callback then derives the view scale and
 * marker scale. Each LateUpdate turns the avatar's world position into a 0..1 map coordinate and
 * hands it, with that scale and the heading, to the image. Static accessors read the same shared
 * instance and throw when none exists.
 */
using System;
using GameClient.Map;
using GameClient.Player;
using GameClient.Resources;
using GameClient.UI.HUD;
using UnityEngine;

namespace GameClient.Managers.Game
{
    public class MiniMapManager : MonoBehaviour
    {
        /// <summary>
        /// The first manager to wake owns this, later ones stay inert, and only the owner clears it
        /// on destroy.
        /// </summary>
        private static MiniMapManager instance;

        private RectTransform miniMapRectTransform;
        private MiniMapImage miniMapImage;

        private Texture2D mapImage;

        public float VisibleAroundDistance = 15.0f;

        private Subscription mapImageSubscription;

        /// <summary>
        /// World corners of the mapped area from the description: x spans leftUp.x to rightDown.x,
        /// world z spans rightDown.y to leftUp.y.
        /// </summary>
        private Vector2 leftUp;
        private Vector2 rightDown;

        private Vector2 scale;
        private float markerScale;

        private void Awake()
        {
            if (instance != null)
                return;

            instance = this;
        }

        private void OnDestroy()
        {
            if (instance != this)
                return;

            instance = null;

            if (mapImageSubscription != null)
                mapImageSubscription.Unsubscribe();
        }

        private void SceneWasLoaded(SceneManager.SceneType sceneType)
        {
            if (sceneType != SceneManager.SceneType.Game)
            {
                if (mapImageSubscription != null)
                {
                    mapImageSubscription.Unsubscribe();
                    mapImageSubscription = null;
                }

                if (miniMapImage != null)
                {
                    miniMapImage.Map = null;
                    miniMapImage = null;
                    miniMapRectTransform = null;
                }

                if (mapImage != null)
                    mapImage = null;

                return;
            }

            // Placeholder until the bundle arrives; miniMapImage.Map is assigned only in the load
            // callback, which is what IsMiniMapLoaded checks.
            mapImage = new Texture2D(64, 64);
            miniMapRectTransform = GuiManager.GuiCanvas.transform.Find("MiniMap/MiniMapImage").GetComponent<RectTransform>();
            miniMapImage = miniMapRectTransform.GetComponent<MiniMapImage>();

            this.CreateLoader();
        }

        private void CreateLoader()
        {
            // load mapimage
            string url = GameConfig.ConfigStorage.resourceUrl + "scenes/" + SceneManager.CurrentSceneName + "/" +
                         SceneManager.CurrentSceneName + "_mapimage.assetbundle";

            if (mapImageSubscription != null)
                mapImageSubscription.Unsubscribe();

            // The callback expects the texture at index 0 and a TextAsset holding the serialized
            // MapImageDescription at index 1.
            mapImageSubscription = ResourceManager.LoadAssets(url, ResourceLoader.Flags.None, (i, assets) =>
                {
                    Texture2D tex = assets[0] as Texture2D;
                    MapImageDescription desc = Common.Utility.DeserializeCustomObject<MapImageDescription>(
                        ((TextAsset)assets[1]).bytes, MapImageDescription.ExtraTypes);

                    mapImage = tex;

                    miniMapImage.Map = tex;

                    leftUp = desc.leftUpPoint;
                    rightDown = desc.rightDownPoint;

                    // Fraction of the map spanned by VisibleAroundDistance world units, with y
                    // corrected by the rect's aspect; distance 15 over a 300-unit x span gives
                    // scale.x = 0.05.
                    scale = new Vector2(
                        VisibleAroundDistance / (rightDown.x - leftUp.x),
                        VisibleAroundDistance * miniMapRectTransform.rect.height /((leftUp.y - rightDown.y) * miniMapRectTransform.rect.width));

                    // Rect width per texture pixel in view: a 200-wide rect, 300-unit span,
                    // distance 15 and 1024-pixel texture give 200*300/(15*1024) ≈ 3.9.
                    markerScale = miniMapRectTransform.rect.width * (rightDown.x - leftUp.x) / (VisibleAroundDistance * tex.width);
                }, 3
            );
        }

        private void LateUpdate()
        {
            // Skips frames until the callback has set the corners and scale.
            if (miniMapImage == null || miniMapImage.Map == null)
                return;

            AvatarManager avatarManager = GameMatch.instance.GetManager<AvatarManager>();
            if (avatarManager == null)
                return;

            AvatarDescription localAvatar = avatarManager.LocalAvatarDescription;
            if (localAvatar == null)
                return;

            // Larger z gives a larger value because z is measured from rightDown.y; with corners
            // at x -150 and 150, x = 75 maps to 0.75.
            float cwidth = Mathf.Clamp(Mathf.InverseLerp(leftUp.x, rightDown.x, localAvatar.transform.position.x), 0.0f, 1.0f);
            float cheight = Mathf.Clamp(Mathf.InverseLerp(rightDown.y, leftUp.y, localAvatar.transform.position.z), 0.0f, 1.0f);

            miniMapImage.SetTransform(new Vector2(cwidth, cheight), scale, localAvatar.transform.rotation.eulerAngles.y);
        }

        public static bool IsMiniMapLoaded()
        {
            if (instance == null)
                throw new Exception("MiniMapManager not initialized!");

            return instance.miniMapImage != null && instance.miniMapImage.Map != null;
        }

        public static Vector2 GetMiniMapViewPortSize()
        {
            if (instance == null)
                throw new Exception("MiniMapManager not initialized!");

            // Depends on miniMapRectTransform, which is set only while a game scene is loaded.
            RectTransform viewPort = instance.miniMapRectTransform;
            Rect rect = viewPort.rect;
            
            return new Vector2(rect.width, viewPort.rect.height);
        }

        public static float GetMiniMapScale()
        {
            if (instance == null)
                throw new Exception("MiniMapManager not initialized!");

            return instance.markerScale;
        }

        public static Vector2 GlobalPositionToMap(Vector2 globalPos)
        {
            if (instance == null)
                throw new Exception("MiniMapManager not initialized!");

            // Before loading ends this is the 64x64 placeholder; InverseLerp clamps positions
            // outside the corners to the edges, and x 0 between -150 and 150 on a 1024-wide
            // texture gives 512.
            Vector2 mapSize = new Vector2(instance.mapImage.width, instance.mapImage.height);

            float wt = Mathf.InverseLerp(instance.leftUp.x, instance.rightDown.x, globalPos.x);
            float ht = Mathf.InverseLerp(instance.rightDown.y, instance.leftUp.y, globalPos.y);

            return new Vector2(wt * mapSize.x, ht * mapSize.y);
        }
    }
}
