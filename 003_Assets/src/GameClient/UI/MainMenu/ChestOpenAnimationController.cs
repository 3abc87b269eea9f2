/*
 * Plays the chest opening sequence in the main menu. ShowChestSpawn stores the purchase's item
 * amounts, loads the chest icon and sets animator triggers. Unless openInstantly is set, the
 * button reads Open and sets ChestOpen when clicked. CreateReceivedMaterials reads those stored
 * amounts, so ShowChestSpawn must run first. It fills one pooled award button per amount, turns
 * the button into Close and starts a coroutine that reveals the awards one by one. A pointer-down
 * on this object's SelectableItemHandler sets Skip and moves the animator forward by the length of
 * the current state.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;

using Common;
using static Common.Lobby.Protocol.C2L;
using static Common.Lobby.Protocol.L2C;

namespace GameClient.UI.MainMenu
{
    public sealed class ChestOpenAnimationController : MonoBehaviour
    {
        /// <summary>
        /// The gap in seconds between reveals. For example, with four awards the fourth starts
        /// showing 0.45 s after the first.
        /// </summary>
        private const float TIME_BETWEEN_MATERIALS_SPAWN = .15f;

        private PrefabButtonsManager<ChestAwardButton> prefabsManager;

        private Animator animator;
        private Transform contentContainerTransform;
        private DownloadableIcon icon;
        private Button button;
        private Text buttonLabel;
        private SelectableItemHandler backButton;
        /// <summary>
        /// Is written by ShowChestSpawn and read by CreateReceivedMaterials.
        /// </summary>
        private ItemAmount[] extractResult;

        /// <summary>
        /// Wraps one award button transform, with its icon and counter label found by child paths
        /// when the button is built.
        /// </summary>
        private sealed class ChestAwardButton : IPrefabButton
        {
            private Animation anim;

            public Transform Transform { get; private set; }
            public DownloadableIcon Icon { get; private set; }
            public Text AmountLabel { get; private set; }
            
            public ChestAwardButton(Transform buttonTransform)
            {
                Transform = buttonTransform;
                Icon = UiExtensions.FindChildComponent<DownloadableIcon>(buttonTransform, "IconImgFill*/Img*");
                AmountLabel = UiExtensions.FindChildComponent<Text>(buttonTransform, "CounterBg*/CounterText*");
                anim = buttonTransform.GetComponent<Animation>();
            }

            public void Show()
            {
                // PlayNow starts the queued copy straight away, so the reveal can play again on a
                // reused button.
                anim.PlayQueued("MaterialShow", QueueMode.PlayNow);
            }

            public void OnPrefabHide()
            {
            }
        }

        public void ShowChestSpawn(IBuyOperationResult result, string chestName, bool openInstantly = false)
        {
            // Clears a Skip left over from an earlier opening, so the new sequence does not jump
            // ahead at once.
            animator.ResetTrigger("Skip");
            // Hides the awards from a previous opening before new ones are taken.
            prefabsManager.HideAll();
            icon.DownloadIcon(chestName, GameClient.Resources.ResourceType.Chest);
            extractResult = result.ItemAmount;

            animator.SetTrigger("WindowOpen");
            animator.SetTrigger("ChestSpawn");
            if (openInstantly == false)
            {
                animator.SetTrigger("ButtonSpawn");
                buttonLabel.text = LocalizationManager.instance.GetLocalizedValue("Open");
                // Removing the listeners first keeps repeated calls from stacking ChestOpen
                // handlers, and it drops the Close handler set last time.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => animator.SetTrigger("ChestOpen"));
            }
            else
            {
                animator.SetTrigger("ChestOpen");
            }
        }

        private void Awake()
        {
            // Runs before the pool and callback setup, because both use fields that this binding
            // fills.
            BindGameObjects();
            CreatePrefabsManager();
            backButton.OnPointerDownCallback += () => {
                animator.SetTrigger("Skip");
                // Moves the animator forward by the full length of the current state on layer 0.
                animator.SetTime(animator.GetTime() + animator.GetCurrentAnimatorStateInfo(0).length);
            };
        }

        private void BindGameObjects()
        {
            contentContainerTransform = transform.FindChild("ContentScrollView/ContentScrollView/Content");
            icon = UiExtensions.FindChildComponent<DownloadableIcon>(transform, "ChestImageFillZone/ChestImage/");
            button = UiExtensions.FindChildComponent<Button>(transform, "Button");
            // Searches under the button, so the button has to be found first.
            buttonLabel = UiExtensions.FindChildComponent<Text>(button.transform, "Text");
            backButton = GetComponent<SelectableItemHandler>();
            animator = GetComponent<Animator>();
        }

        private void CreatePrefabsManager()
        {
            var prefabsTranform = transform.FindChild("ContentScrollView/ContentScrollView/PrefabsPool");
            // Uses child 0 as the template for new buttons. Only children from index 1 onward go
            // into the pool.
            var prefab = prefabsTranform.GetChild(0).gameObject;
            Func<ChestAwardButton> createButtonMethod = () => new ChestAwardButton(Instantiate(prefab.transform));

            prefabsManager = new PrefabButtonsManager<ChestAwardButton>(prefabsTranform, createButtonMethod);

            // For example, a pool holding four children gives one template and three ready
            // buttons.
            for (var i = 1; i < prefabsTranform.childCount; i++)
                prefabsManager.AddItemIntoPool(new ChestAwardButton(prefabsTranform.GetChild(i)));
        }

        public void CreateReceivedMaterials()
        {
            foreach (var extractResParam in extractResult)
            {
                var itemButton = prefabsManager.Take();
                // Starting at zero scale keeps the award unseen until something rescales it. The
                // coroutine plays MaterialShow on each award in turn.
                itemButton.Transform.localScale = Vector3.zero;

                var itemInfo = ItemsManager.Instance.GetItemInfoById(extractResParam.item);
                itemButton.Icon.DownloadIcon(itemInfo);
                itemButton.AmountLabel.text = extractResParam.amount.ToString();
                itemButton.Transform.SetParent(contentContainerTransform);
            }

            buttonLabel.text = LocalizationManager.instance.GetLocalizedValue("Close");
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => animator.SetTrigger("WindowClose"));
            // Hides the chest icon by scaling it to zero, leaving the awards in view.
            icon.transform.localScale = Vector3.zero;

            // Stops any earlier reveal so it does not run alongside the new one.
            StopAllCoroutines();
            StartCoroutine(MaterialsSpawnAnim());
        }

        private IEnumerator MaterialsSpawnAnim()
        {
            // Walks the used buttons by index and waits the spawn gap after each Show.
            for (int i = 0; i < prefabsManager.UsedPrefabsCount; i++)
            {
                prefabsManager.TakeUsed(i).Show();
                yield return new WaitForSeconds(TIME_BETWEEN_MATERIALS_SPAWN);
            }
        }
    }
}
