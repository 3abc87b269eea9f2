/*
 * Shows one reward chest card on the match result screen. Awake looks up the animation, icon, name
 * text, reward button and canvas group under fixed child paths. Show fills the card and plays its
 * spawn clip, and the Move methods play the clips that slide the card between screen positions.
 * FillChestWindow can also be called on its own to refill a card. When an extractor is free,
 * clicking the button sends the item's possession id to the match result controller.
 */
using GameClient.UI.MainMenu;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameClient.UI.MatchResult {
    public class ChestWindowView : MonoBehaviour, IReferencingObject {
        

        private Animation anim;

        private DownloadableIcon icon;
        private Text itemNameText;
        private Text getRewardButtonText;
        private Button getRewardButton;


        private CanvasGroup canvasGroup;

        public void InitReferences() {
            
            
        }

        private void Awake() {
            anim = GetComponent<Animation>();
            icon = transform.FindChildComponent<DownloadableIcon>("RewardItem*/ImageFill*/Image*");
            itemNameText = transform.FindChildComponent<Text>("TextBlock*/NameText*");
            getRewardButton = transform.FindChildComponent<Button>("GetRewardButton*");
            getRewardButtonText = transform.FindChildComponent<Text>("GetRewardButton*/Text*");

            // Awake has to run before FillChestWindow or any Move call, because those methods use
            // these fields without checking them.
            canvasGroup = GetComponent<CanvasGroup>();


        }

        public void Show(ItemPossession item, int extractTime, bool isExtractorFree) {
            
            FillChestWindow(item, extractTime, isExtractorFree);
            
            anim.Play("ChestWindowSpawn");
        }

        public void FillChestWindow(ItemPossession item, int extractTime, bool isExtractorFree) {

            // Alpha is set here rather than in Show, so a refill through FillChestWindow alone
            // also makes the card visible.
            canvasGroup.alpha = 1;
            
            
            icon.DownloadIcon(item);

            itemNameText.text = LocalizationManager.instance.GetLocalizedValue(item.Name);

            string extracText = "НЕТ СВОБОДНЫХ ЭКСТРАКТОРОВ";
            if (isExtractorFree) {

                // The seconds are split into hours:minutes:seconds, each padded to two digits. For
                // 3725 this gives 1, then 62 % 60 = 2, then 5, so the label reads 01:02:05.
                extracText = "ОТКРЫТЬ ЗА " + string.Format("{0:00}:{1:00}:{2:00}",
                                 (extractTime / 3600),
                                 (extractTime / 60) % 60,
                                 extractTime % 60);

                getRewardButton.onClick.AddListener(() => {
                    MatchResultApplication.Instance.Controller.OnExtractChestButtonClick(item.PossessionId);
                });
            }
            
            // Without a free extractor the button stays disabled, keeps the fallback label and
            // gets no click listener.
            getRewardButton.interactable = isExtractorFree;
            getRewardButtonText.text = extracText;
        }

        public void MoveDown() {
            anim.Play("ChestWindowMoveTopBot");
        }

        public void MoveFromMidToRight() {
            anim.Play("ChestWindowMoveMid-Right");
        }
        
        public void MoveFromRightToMid() {
            anim.Play("ChestWindowMoveRight-Mid");
        }

    }
}
