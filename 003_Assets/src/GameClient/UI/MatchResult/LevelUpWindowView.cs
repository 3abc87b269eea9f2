/*
 * Shows the level-up popup. ShowLevelUp writes the level reached, rebuilds a grid of reward cards
 * from the award manager's unshown level-up items for that level, and opens the window. Opening
 * and closing use the same clip, LevelUpWindowShow: it plays forward to open and backward to
 * close. The OK button and the Button on the root object both close the window, and every open and
 * close also plays a sound.
 */
using GameClient.Audio;
using GameClient.Managers;
using GameClient.UI.MainMenu;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MatchResult
{
    public class LevelUpWindowView : MonoBehaviour
    {
        private Animation anim;
        private Text receivedLevelText;
        private Transform itemsGridTransform;
        private Button okButton;
        private GameObject rewardItemPrefab;
        private Button malevichButton;

        private void Awake()
        {
            anim = GetComponent<Animation>();
            receivedLevelText = transform.FindChildComponent<Text>("LevelUpReward*/ReceivedLevelTextBack*/Text*");
            itemsGridTransform = transform.FindChildComponent<Transform>("LevelUpReward*/ItemsScrollView*/ItemsGrid*");
            okButton = transform.FindChildComponent<Button>("LevelUpReward*/GetRewardButton*");
            malevichButton = GetComponent<Button>();

            // The card prefab is loaded once here and cloned for each reward in AddItemToGrid.
            rewardItemPrefab = UnityEngine.Resources.Load<GameObject>("Prefabs/UI/MainMenu/RewardItem");

            BindInteractiveComponents();
        }

        private void BindInteractiveComponents()
        {
            okButton.onClick.AddListener(() =>
            {
                OnOkButtonClick();
            });
            malevichButton.onClick.AddListener(() =>
            {
                OnOkButtonClick();
            });
        }
        
        public void ShowLevelUp(int level)
        {
            receivedLevelText.text = level.ToString();

            // Clearing first means a second level-up shows only its own rewards, not the previous
            // level's cards as well.
            ClearItemsGrid();
            foreach (var item in AwardManager.Instance.NotShownLevelUpAward[level])
            {
                AddItemToGrid(item);
            }

            WindowOpen();
            AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.levelUpgrade));
        }

        private void ClearItemsGrid()
        {
            // Destroy is deferred to the end of the frame, so the old cards are still children
            // while the new ones are being added in the same call.
            foreach (Transform child in itemsGridTransform)
            {
                Destroy(child.gameObject);
            }
        }

        private void AddItemToGrid(ItemPossession itemInfo)
        {
            var newItem = Instantiate(rewardItemPrefab);
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // grid instead of preserving its world transform.
            newItem.transform.SetParent(itemsGridTransform, false);
            
            // The rarity image is hidden on every level-up card.
            newItem.transform.FindChildComponent<Image>("RarityImg*").enabled = false;
            newItem.transform.FindChildComponent<DownloadableIcon>("ImageFill*/Image*").DownloadIcon(itemInfo);
            newItem.transform.FindChildComponent<Text>("CounterText*").text = itemInfo.Amount.ToString();

            newItem.transform.FindChildComponent<Text>("NameText*").text = LocalizationManager.instance.GetLocalizedValue(itemInfo.Name);
            
        }

        private void OnOkButtonClick()
        {
            WindowClose();
            AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
        }
        
        
        private void WindowOpen()
        {
            // Resetting time to 0 and speed to 1 replays the clip forward from the start, even if
            // a previous close left it reversed.
            anim["LevelUpWindowShow"].time = 0;
            anim["LevelUpWindowShow"].speed = 1;
            // Play without a name plays the component's default clip, so the settings above only
            // take effect when that default clip is LevelUpWindowShow.
            anim.Play();
            AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.windowOpen));
            
        }
        
        private void WindowClose()
        {
            // When time reads 0 it is moved to the clip length, so playing at speed -1 has the
            // whole clip to run backward through.
            if (anim["LevelUpWindowShow"].time == 0)
            {
                anim["LevelUpWindowShow"].time = anim["LevelUpWindowShow"].length;;
            }
            anim["LevelUpWindowShow"].speed = -1;
            anim.Play();
            AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.windowClose));
        }
        
    }

}
