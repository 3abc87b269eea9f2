/*
 * Builds and shows a 3D player model in the main menu from the current profile's loadout. Awake
 * waits until ItemsManager has equipment items, then creates the model away from the scene with
 * default skin loaders and one ModelSlot per clothing slot in the loadout. Each ModelSlot adds a
 * clothes loader and calls CheckInitialization when its clothes are created. Once every slot
 * reports ready, the model is moved to the spawn point and the preloader is hidden. SetItemToSlot
 * and LoadPlayersEquip later swap items in slots, showing the preloader until loading completes
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using GameClient.Inventory.Loaders;
using GameClient.Network;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views
{
    public sealed class PlayerModel3DView : MonoBehaviour
    {
        public void Awake()
        {
            // StartCoroutine runs the first step at once, so if items are already loaded,
            // LoadPlayerModel runs before preloader is assigned; LoadPlayerModel does not use the
            // preloader.
            StartCoroutine(WaitForEquipItemsLoaded(() => {
                LoadPlayerModel();
            }));
            preloader = transform.FindChildComponent<CanvasGroup>("3dPlayerModelPreloader*");
        }

        /// <summary>
        /// A new slot is created only once LoadPlayerModel has made playerModel; before that the
        /// item is ignored. For an existing slot, setting loader.ItemName swaps the item, and the
        /// preloader is shown only when the name changes.
        /// </summary>
        public void SetItemToSlot(BaseItemInfo t)
        {
            if (!equipedSlots.ContainsKey(t.Slot))
            {
                if (playerModel != null)
                {
                    SetPreloaderState(true);
                    equipedSlots[t.Slot] = new ModelSlot(t, playerModel, CheckInitialization);
                }
                return;
            }
            if(equipedSlots[t.Slot].loader.ItemName != t.Name)
                SetPreloaderState(true);
            equipedSlots[t.Slot].loader.ItemName = t.Name;
        }

        /// <summary>
        /// Passed to each ModelSlot as its ready callback. It returns false while any slot is still
        /// loading; once all are ready it moves the model from its hidden spot to the spawn point,
        /// resets the animator and hides the preloader.
        /// </summary>
        public bool CheckInitialization()
        {
            foreach (var idx in equipedSlots.Values)
            {
              if (!idx.isInitialized)
                  return false;
            }
            playerModel.transform.position = spawnPointTransform.position;
            playerModel.GetComponent<SkinAnimationLoader>().ResetAnimator();
            SetPreloaderState(false);
            return true;
        }
        
        /// <summary>
        /// One entry per clothing slot that has a loader on playerModel; entries are added or
        /// updated, never removed.
        /// </summary>
        private Dictionary<EquipmentSlot,ModelSlot> equipedSlots = new Dictionary<EquipmentSlot, ModelSlot>();
        private GameObject playerModel;
        private Transform spawnPointTransform;
        private CanvasGroup preloader;

        private void LoadPlayerModel()
        {
            // Without a current loadout nothing is built and playerModel stays null, so
            // SetItemToSlot also ignores new slots.
            if (LobbyNet.instance.CurrentProfile.CurrentLoadout != null)
            {
                LoadoutInfo playerLoadout = LobbyNet.instance.CurrentProfile.CurrentLoadout;

                playerModel = new GameObject("Player");
                // Kept at y -20, away from the spawn point, until CheckInitialization moves it.
                playerModel.transform.position = new Vector3(0f, -20f, 0f);
                GameObject spawnPoint = GameObject.Find("spawnPoint");
                spawnPointTransform = spawnPoint.transform;
                // The spawn point object serves only as a position marker and is hidden.
                spawnPoint.SetActive(false);
                var skinAnimationLoader = playerModel.AddComponent<SkinAnimationLoader>();
                skinAnimationLoader.priority = 1;
                skinAnimationLoader.applyRootMotion = false;
                skinAnimationLoader.skipUiMode = false;
                skinAnimationLoader.ItemName = "default";
                
                var skinModelLoader = playerModel.AddComponent<SkinModelLoader>();
                skinModelLoader.priority = 1;
                skinModelLoader.ItemName = "default";

                foreach (EquipmentSlot  type in System.Enum.GetValues(typeof(EquipmentSlot)))
                {
                    // The mask test keeps slots whose bits all lie in clothesSlots: with a mask of
                    // 0b0110, a slot of 0b0010 gives 0b0010 and passes, while a slot of 0b1000
                    // gives 0 and is skipped.
                    if (type != EquipmentSlot.None && playerLoadout.Content.ContainsKey(type) 
                                                   && playerLoadout.Content[type] != null && (ItemsManager.Instance.clothesSlots & type) == type)
                    {
                        equipedSlots[type] = new ModelSlot(playerLoadout.Content[type], playerModel, CheckInitialization);
                    }
                }
            }
        }

        /// <summary>
        /// Re-reads the current loadout, which it expects to be set, and applies the same slot
        /// filter as LoadPlayerModel. It adds new slots and swaps changed items, but leaves slots
        /// that are no longer in the loadout as they are.
        /// </summary>
        public void LoadPlayersEquip()
        {            
            LoadoutInfo playerLoadout = LobbyNet.instance.CurrentProfile.CurrentLoadout;
            
            foreach (EquipmentSlot type in System.Enum.GetValues(typeof(EquipmentSlot)))
            {
                if (type != EquipmentSlot.None && playerLoadout.Content.ContainsKey(type) 
                                               && playerLoadout.Content[type] != null && (type & ItemsManager.Instance.clothesSlots) == type)
                {
                    if (!equipedSlots.ContainsKey(type))
                    {
                        SetItemToSlot(playerLoadout.Content[type]);
                        continue;
                    }
                    if(equipedSlots[type].loader.ItemName != playerLoadout.Content[type].Name)
                    {
                        SetPreloaderState(true);
                        SetItemToSlot(playerLoadout.Content[type]);                        
                    }
                }
            }
        }

        /// <summary>
        /// Polls once per frame until EquipItems is non-null and non-empty, then runs the callback
        /// once.
        /// </summary>
        private IEnumerator WaitForEquipItemsLoaded(System.Action onInitComplete)
        {
            while (ItemsManager.Instance.EquipItems == null ||
              ItemsManager.Instance.EquipItems.Count == 0)
            {
                yield return null;
            }

            onInitComplete();
        }

        private IEnumerator ShowPreloader()
        {
            // Raises alpha by frame time, taking about one second from 0, and sets exactly 1 at
            // the end instead of overshooting.
            while (preloader.alpha + Time.deltaTime < 1)
            {
                preloader.alpha += Time.deltaTime;
                yield return null;
            }
            preloader.alpha = 1;
        }
        private void SetPreloaderState(bool enabled)
        {
            if (preloader != null)
            {
                if (enabled)
                {
                    // StopAllCoroutines ends every coroutine on this component, including a
                    // running fade and the Awake wait if it has not finished.
                    StopAllCoroutines();
                    preloader.gameObject.SetActive(true);
                    StartCoroutine(ShowPreloader());
                }
                else
                {
                    StopAllCoroutines();
                    preloader.gameObject.SetActive(false);
                    // Alpha is reset so the next show fades in from 0.
                    preloader.alpha = 0;
                }
            }
        }
    }

    /// <summary>
    /// Tracks one clothing slot: the loader added to the player model and whether its clothes have
    /// been created.
    /// </summary>
    public class ModelSlot
    {
        public delegate bool initialized();
        public event initialized onInitialize;
        
        public GameObject modelObject;
        public ThirdPersonClothesLoader loader;
        public bool isInitialized;
        public bool isDownloading;
        public IItemPossession attachedItem;


        /// <summary>
        /// The loader is added to the shared player model object; ItemName is set last, after the
        /// created handler is attached.
        /// </summary>
        public ModelSlot(BaseItemInfo item,GameObject modelObject, initialized onLoaded)
        {
            onInitialize += onLoaded;
            loader = modelObject.AddComponent<ThirdPersonClothesLoader>();
            loader.priority = 1;
            loader.OnClothesCreated += OnClothesLoaded;
            loader.ItemName = item.Name;
        }
        
        public void OnClothesLoaded(ClothesLoader clothesLoader)
        {
            // Takes the first created clothes object, marks the slot ready and then calls the
            // owner's callback; its bool result is ignored here.
            modelObject = clothesLoader.Clothes[0];
            isInitialized = true;
            onInitialize();
        }
    }
}
