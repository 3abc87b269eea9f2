/*
 * Drives the button that starts a battle: its click runs pre-battle checks and then either starts
 * level selection through SelectLevelController or shows a dialog. IsSearching switches the button
 * between its normal label and an animated search label. The checks run in a fixed order. An
 * expired lease blocks the battle outright, while a damaged weapon or a missing free extractor
 * each shows a warning whose Continue button still proceeds. Dialogs go to the shared
 * MessagesPanelView reached through MainMenuApplication.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace GameClient.UI.MainMenu.Views
{
    public sealed class ToBattleButtonView : MonoBehaviour
    {
        private Button ToBattleButton;
        private Text toBattleButtonText;
        private Text toBattleButtonSearchText;

        // Analogue of awake
        void Start()
        {
            // Binding comes before listener registration because ToBattleButton is null until
            // then.
            this.BindGameObjects();

            ToBattleButton.onClick.AddListener(
                () =>
                {
                    int damageReduction = MainMenuApplication.Instance.Model.ArsenalPanelModel.WeaponsListModel.GetWeaponDamageReduce();
                    bool leaseItemsIsValid = MainMenuApplication.Instance.Model.ArsenalPanelModel.LeaseItemsListModel.GetIsItAllowedToGoIntoBattle();

                    // The lease check comes first and offers no way onward; its message is shown
                    // by the weapons list view.
                    if (!leaseItemsIsValid)
                    {
                        MainMenuApplication.Instance.View.ArsenalView.WeaponsListView.ShowMessageAboutLeaseOver();                        
                        return;
                    }

                    // Any nonzero reduction triggers the warning, and the value is passed into its
                    // text.
                    if (damageReduction != 0)
                    {
                        ShowMessageAboutBrokenWeapon(damageReduction);
                        return;
                    }

                    // Reached only when the lease and weapon checks pass.
                    if (!MainMenuApplication.Instance.Model.ExtractableItemsPanelModel.CheckForFreeExtractor())
                    {
                        ShowMessageAboutExtractors();
                        return;
                    }
                    MainMenuApplication.Instance.Controller.SelectLevelController.OnToBattleButtonClick();
                });
        }

        private void BindGameObjects()
        {
            ToBattleButton = this.GetComponent<Button>();
            toBattleButtonText = this.transform.FindChildComponent<Text>("Text*");
            toBattleButtonSearchText = this.transform.FindChildComponent<Text>("SearchText*");
        }

        /// <summary>
        /// Set-only. true hides the normal label, starts the search-text animation and turns off
        /// raycasts so the button can't be pressed while searching; false reverses all three.
        /// </summary>
        public bool IsSearching
        {
            set
            {
                if (value)
                {
                    this.MatchSearchTextAnimStart();
                    this.SetToBattleButtonState(false);
                }
                else
                {
                    this.MatchSearchTextAnimStop();
                    this.SetToBattleButtonState(true);
                }
            }
        }

        private void MatchSearchTextAnimStart()
        {
            this.toBattleButtonSearchText.GetComponent<PointAnimatedText>().StartAnimation();
            this.toBattleButtonText.enabled = false;
            this.toBattleButtonSearchText.enabled = true;
        }

        private void MatchSearchTextAnimStop()
        {
            this.toBattleButtonSearchText.GetComponent<PointAnimatedText>().StopAnimation();
            this.toBattleButtonText.enabled = true;
            this.toBattleButtonSearchText.enabled = false;
        }

        private void SetToBattleButtonState(bool state)
        {
            // With raycastTarget false on the button graphic and both labels, pointer events pass
            // through them, so onClick cannot fire.
            ToBattleButton.targetGraphic.raycastTarget = state;
            toBattleButtonText.raycastTarget = state;
            toBattleButtonSearchText.raycastTarget = state;
        }

        /// <summary>
        /// Back only hides the dialog; Continue starts level selection despite the missing
        /// extractor, then hides the dialog.
        /// </summary>
        private void ShowMessageAboutExtractors()
        {
            MessagesPanelView.ButtonParams buttonB = new MessagesPanelView.ButtonParams();
            buttonB.text = LocalizationManager.instance.GetLocalizedValue("Back");
            buttonB.action = () => { MainMenuApplication.Instance.View.MessagesPanelView.HideMessage(); };

            MessagesPanelView.ButtonParams buttonA = new MessagesPanelView.ButtonParams();
            buttonA.text = this.ToLowerBesidesFirst(LocalizationManager.instance.GetLocalizedValue("Continue"));
            buttonA.action = () =>
            {
                MainMenuApplication.Instance.Controller.SelectLevelController.OnToBattleButtonClick();
                MainMenuApplication.Instance.View.MessagesPanelView.HideMessage();
            };

            string header = LocalizationManager.instance.GetLocalizedValue("WarningAboutMissingExtractorHeader");
            string text = LocalizationManager.instance.GetLocalizedValue("WarningAboutMissingExtractorText");
            MainMenuApplication.Instance.View.MessagesPanelView.ShowMessage(header, text, buttonB, buttonA);
        }

        /// <summary>
        /// Continue re-checks extractors, so a player with both a damaged weapon and no free
        /// extractor sees this warning and then the extractor warning before the battle starts.
        /// Back only hides the dialog.
        /// </summary>
        private void ShowMessageAboutBrokenWeapon(int damageReduce)
        {
            MessagesPanelView.ButtonParams buttonB = new MessagesPanelView.ButtonParams();
            buttonB.text = LocalizationManager.instance.GetLocalizedValue("Back");
            buttonB.action = () => { MainMenuApplication.Instance.View.MessagesPanelView.HideMessage(); };

            MessagesPanelView.ButtonParams buttonA = new MessagesPanelView.ButtonParams();
            buttonA.text = this.ToLowerBesidesFirst(LocalizationManager.instance.GetLocalizedValue("Continue"));
            buttonA.action = () =>
            {
                if (!MainMenuApplication.Instance.Model.ExtractableItemsPanelModel.CheckForFreeExtractor())
                {
                    MainMenuApplication.Instance.View.MessagesPanelView.HideMessage();
                    ShowMessageAboutExtractors();                    
                    return;
                }

                MainMenuApplication.Instance.Controller.SelectLevelController.OnToBattleButtonClick();
                MainMenuApplication.Instance.View.MessagesPanelView.HideMessage();
            };

            string header = LocalizationManager.instance.GetLocalizedValue("WarningAboutBrokenWeaponHeader");
            // The localized template receives the reduction as its {0} argument.
            string text = string.Format(LocalizationManager.instance.GetLocalizedValue("WarningAboutBrokenWeaponText"), damageReduce);
            MainMenuApplication.Instance.View.MessagesPanelView.ShowMessage(header, text, buttonB, buttonA);
        }

        /// <summary>
        /// Uppercases the first character and lowercases the rest, so "CONTINUE" becomes
        /// "Continue". The input needs at least one character, since index 0 is written
        /// unconditionally.
        /// </summary>
        private string ToLowerBesidesFirst(string str)
        {
            StringBuilder bulder = new StringBuilder(str);
            bulder[0] = Char.ToUpper(bulder[0]);            
            for (int i = 1; i < bulder.Length; i++)
            {
                bulder[i] = Char.ToLower(bulder[i]);
            }
            return bulder.ToString();
        }
    }
}
