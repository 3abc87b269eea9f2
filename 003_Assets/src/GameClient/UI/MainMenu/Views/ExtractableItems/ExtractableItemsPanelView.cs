/*
 * Runs the main-menu panel that lists extractor slots and shows the selected slot as locked, empty
 * or running, keeping per-slot timers and quick-open buttons in step with the extractor model.
 * Awake binds child objects by path. Start resolves the model and controller, builds the slot
 * array from ItemsManager's extractor list, refreshes everything, wires listeners, and then shows
 * or hides the panel by league. A coroutine redraws the timers every ExtractorViewUpdateDelay
 * seconds, and selecting a slot through its toggle rebinds the shared big button to the
 * controller's buy or get-content handler. The nested OpenButton wraps one quick-open button with
 * its icon and timer.
 */
using GameClient.UI.MainMenu.Controllers;
using GameClient.UI.MainMenu.Models.ExtractableItemsWindow;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Timers;
using Common;
using Common.Lobby;

namespace GameClient.UI.MainMenu.Views.ExtractableItems
{
    public sealed class ExtractableItemsPanelView : MonoBehaviour, IReferencingObject
    {
        /// <summary>Task delay in seconds before update data of extractor views on screen.</summary>
        public float ExtractorViewUpdateDelay = 0.5f;

        /// <summary>
        /// Indexed by slot, which is the view's sibling index in the grid. Filled by
        /// InitExtractors, with length equal to ItemsManager's extractor info count.
        /// </summary>
        public ExtractorView[] Extractors { get; private set; }

        private Animator animator;

        /// <summary>
        /// Minimum league for the panel to stay active. SetVisibility compares with &gt;=, so a
        /// league of 0 deactivates the panel.
        /// </summary>
        private readonly ulong LEAGUE_REQUIREMENT = 1;

        //Model/Controller
        private ExtractableItemsPanelModel model;

        private ExtractableItemsPanelController controller;

        private ChestOpenAnimationController chestOpenAnimationController;

        //GameObjecs
        private OpenButton[] openButtonsActive;

        /// <summary>
        /// Handle of the most recently started timer coroutine, read by StopExtractorTimersUpdate.
        /// </summary>
        private Coroutine updateExtractorsCoroutine;

        private DownloadableIcon selectedItemImage;

        private Text timerLabel;

        private Image lockedImage;

        private Button button;

        private Text buttonCostLabel;

        private Text buttonLabel;

        private Button blackScreenButton;

        private Button openButtonGeneral;

        private void Awake()
        {
            // Binding runs in Awake so the fields are set before Start and before any external
            // Show or Select call.
            BindGameObjects();
        }

        private void SetVisibility()
        {
            ulong currentUserLeague = MainMenuApplication.Instance.Model.UserInfoModel.League;
            // Deactivates the whole panel object when the user's league is below the requirement.
            gameObject.SetActive(currentUserLeague >= LEAGUE_REQUIREMENT);
        }

        private void Start()
        {
            // Must come first, because UpdateExtractors and BindInteractiveComponents both index
            // into Extractors.
            InitExtractors();

            UpdateExtractors();
            BindInteractiveComponents();

            animator = MainMenuApplication.Instance.GetComponent<Animator>();

            SetVisibility();
        }

        private void BindGameObjects()
        {
            var states = transform.FindChild("Buttons*/OpenButtonsActive*");
            // The last child of OpenButtonsActive is not an open button. For example, 4 children
            // give OpenButton0 to OpenButton2.
            var count = states.childCount-1;
            openButtonsActive = new OpenButton[count];
            for (var i = 0; i < count; i++)
            {
                // Each button is looked up by its numeric suffix, so button i sits at index i and
                // matches the extractor slot with the same number.
                var item = transform.FindChild("Buttons*/OpenButtonsActive*/OpenButton" + i + "*");
                openButtonsActive[i] = new OpenButton(item);
            }
            // The only binding in this method that is checked; if it is missing, a
            // NullReferenceException is thrown.
            if ((openButtonGeneral = transform.FindChildComponent<Button>("Buttons*/OpenButtonGeneral*")) == null)
            {
                throw new System.NullReferenceException("OpenButtonGeneral binding error");
            }

            selectedItemImage = transform.FindChildComponent<DownloadableIcon>("ExtractorsWindow*/ImageBigBg*/ImageBig*");
            timerLabel = transform.FindChildComponent<Text>("ExtractorsWindow*/OpenButtonContainer*/TimeLeftText*");
            lockedImage = transform.FindChildComponent<Image>("ExtractorsWindow*/LockedImageBig*");
            button = transform.FindChildComponent<Button>("ExtractorsWindow*/OpenButtonContainer*/OpenButton*");
            buttonCostLabel = transform.FindChildComponent<Text>("ExtractorsWindow*/OpenButtonContainer*/OpenButton*/Cost*");
            buttonLabel = transform.FindChildComponent<Text>("ExtractorsWindow*/OpenButtonContainer*/OpenButton*/Text*");
            blackScreenButton = transform.FindChildComponent<Button>("ExtractorsWindow*");

            // Takes the scene's ChestOpenAnimationController, which ShowExtractionSuccess uses to
            // play the chest spawn.
            chestOpenAnimationController = FindObjectOfType<ChestOpenAnimationController>();
        }

        private void InitExtractors()
        {
            // References are resolved here only if InitReferences has not already been called from
            // outside.
            if (model == null)
            {
                InitReferences();
            }

            Extractors = new ExtractorView[ItemsManager.Instance.ExtractorsInfo.Count];

            foreach (var extractorInfo in ItemsManager.Instance.ExtractorsInfo)
            {
                // The info's slot picks the grid child. The view's Slot is that same child's
                // sibling index, so the array index equals extractorInfo.slot.
                var extractor = transform.FindChild("ExtractorsWindow*/ExtractorsGrid*").GetChild(extractorInfo.slot).GetComponent<ExtractorView>();
                if (extractor == null)
                {
                    throw new System.NullReferenceException("Can't find extractor for slot: " + extractorInfo.slot);
                }
                Extractors[extractor.Slot] = extractor;
            }
        }

        public void UpdateExtractors()
        {
            foreach (var extractor in Extractors)
            {
                // Lock state comes from model possession. Setting it to false also clears the item
                // image and CurrentExtractId in ExtractorView.
                extractor.IsUnlocked = model.IsExtractorPossessed(extractor.Slot);
            }

            // Starts a timer coroutine and then redraws the item icons and quick-open buttons from
            // the model.
            StartExtractorsTimersUpdate();
            UpdateItemsImages();
        }

        public void InitReferences()
        {
            model = MainMenuApplication.Instance.Model.ExtractableItemsPanelModel;
            controller = MainMenuApplication.Instance.Controller.ExtractableItemsPanelController;
        }

        private void BindInteractiveComponents()
        {
            //#BIND
            for (var i = 0;i<openButtonsActive.Length; i++)
            {
                // A per-iteration copy for the closures; capturing i directly would give every
                // listener the loop's final value.
                var index = i;
                openButtonsActive[i].AddListener(() =>
                {
                    Show(index);
                });
                // Extractors is indexed with the open-button count, so it needs at least as many
                // entries as there are open buttons.
                Extractors[i].Toggle.onValueChanged.AddListener(isOn =>
                {
                    if (isOn)
                    {
                        SelectExtractor(index);
                    }
                });
            }
            // The general button, shown when nothing is extracting, opens the panel on slot 0.
            openButtonGeneral.onClick.AddListener(() =>
            {
                Show(0);
            });
            // A click on the ExtractorsWindow background closes the panel.
            blackScreenButton.onClick.AddListener(Hide);
        }

        public void Show(int extractorIndex)
        {
            // The animator bool opens the panel, and the arsenal upgrade panel is closed.
            animator.SetBool("ExtractableItemsPanel", true);
            MainMenuApplication.Instance.View.ArsenalView.UpgradeItemPanelView.Hide();
            // Setting isOn to true on a toggle that is already on does not raise onValueChanged,
            // so the event is invoked by hand to refresh the selection. Otherwise, setting isOn
            // fires the listener, which calls SelectExtractor.
            if (Extractors[extractorIndex].Toggle.isOn)
            {
                Extractors[extractorIndex].Toggle.onValueChanged.Invoke(true);
            }
            else
            {
                Extractors[extractorIndex].Toggle.isOn = true;
            }
        }

        public void Hide()
        {
            animator.SetBool("ExtractableItemsPanel", false);
        }

        public void ShowExtractorBought(int index)
        {
            // After a purchase, lock states are re-read before the slot is reselected, so it takes
            // the unlocked branch.
            UpdateExtractors();
            SelectExtractor(index);
        }

        public void SelectExtractor(int index)
        {
            if (index < 0 || index >= Extractors.Length)
            {
                throw new IndexOutOfRangeException("There isn't extractor for index: " + index);
            }

            if (!Extractors[index].IsUnlocked)
            {
                SelectExtractorLocked(index);
            }
            else
            {
                SelectExtractorUnlocked(index);
            }
        }

        public void ShowExtractionSuccess(int extractorIndex, Common.Lobby.Protocol.L2C.TakeExtractedContentResult result, string chestName)
        {
            // Clearing the image first sets CurrentExtractId to 0, so SelectExtractor shows the
            // slot as empty before the chest animation plays.
            Extractors[extractorIndex].HideItemImage();

            SelectExtractor(extractorIndex);
            chestOpenAnimationController.ShowChestSpawn(result, chestName, true);
            UpdateItemsImages();
        }

        private void SelectExtractorLocked(int index)
        {
            lockedImage.enabled = true;
            // An open-condition level of 0 means the slot is bought with hard currency, so the buy
            // button shows. Any other level shows text instead, for example "UnlocksAtLevel 5".
            button.gameObject.SetActive(model.GetExtractorOpenConditionInfo(index).level == 0);
            timerLabel.gameObject.SetActive(model.GetExtractorOpenConditionInfo(index).level != 0);
            if (model.GetExtractorOpenConditionInfo(index).level != 0)
            {
                timerLabel.text = string.Format("{0} {1}", LocalizationManager.instance.GetLocalizedValue("UnlocksAtLevel"), model.GetExtractorOpenConditionInfo(index).level);
            }
            else
            {
                buttonCostLabel.text = Convert.ToString(model.GetExtractorOpenConditionInfo(index).hardCurrency);
                buttonCostLabel.gameObject.SetActive(true);
                buttonLabel.text = LocalizationManager.instance.GetLocalizedValue("Buy");
                // The big button is shared by all slots, so old listeners are removed and a click
                // reaches only the selected slot's handler.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    controller.OnExtractorBuyClick(index);
                });
            }
        }

        private void SelectExtractorUnlocked(int index)
        {
            lockedImage.enabled = false;
            // A CurrentExtractId of 0 is the empty marker set by HideItemImage.
            if (Extractors[index].CurrentExtractId == 0) //slot is empty
            {
                selectedItemImage.HideIcon();
                button.gameObject.SetActive(false);
                if (!timerLabel.gameObject.activeSelf)
                {
                    timerLabel.gameObject.SetActive(true);
                }
                timerLabel.text = LocalizationManager.instance.GetLocalizedValue("ExtractableSlotIsEmpty");
            }
            else
            {
                var spriteName = ItemsManager.Instance.GetItemById(Extractors[index].CurrentExtractId).name;
                selectedItemImage.DownloadIcon(spriteName, GameClient.Resources.ResourceType.ChestImages);
                
                button.gameObject.SetActive(true);
                // Refreshes the timers right away instead of waiting for the next coroutine tick,
                // which also fills the big timer label for the toggled slot.
                UpdateExtractorsViews();
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    controller.OnGetContentButtonClick(index);
                });
            }
        }

        private void UpdateExtractorsViews()
        {
            //Update timers
            var extractorsInfo = model.ExtractorsInfo;
            // With no active extractions, the timer coroutine stops and every slot shows "Empty"
            // with no image.
            if (extractorsInfo.Length == 0)
            {
                StopExtractorTimersUpdate();

                foreach (var e in Extractors)
                {
                    e.SetTimerText(LocalizationManager.instance.GetLocalizedValue("Empty"));
                    e.HideItemImage();
                }
            }
            else
            {
                // Marks the slots that have an active extraction, so the remaining slots can be
                // cleared afterwards.
                var extractorIsActive = new bool[Extractors.Length];
                foreach (var e in extractorsInfo)
                {
                    extractorIsActive[e.slot] = true;

                    // Estimates server time as client now minus ClientServerTimeDiff. For example,
                    // endTime 12:30, client time 12:00 and a diff of 5 minutes give a server time
                    // of 11:55, which leaves 35 minutes.
                    TimeSpan timeLeft = e.endTime.Subtract(DateTime.Now.Subtract(MainMenuModel.ClientServerTimeDiff));
                    
                    Extractors[e.slot].SetTimerText(timeLeft);
                    // Only a slot that has no image yet loads one, and then every icon is redrawn
                    // from the same list.
                    if (Extractors[e.slot].CurrentExtractId == 0) //update image if it's was empty
                    {
                        Extractors[e.slot].UpdateItemImage(e);
                        UpdateItemsImages(extractorsInfo);
                    }

                    // openButtonsActive is indexed by slot, so each active slot must be below that
                    // array's length.
                    openButtonsActive[e.slot].SetTimerText(timeLeft);

                    // Only the toggled slot drives the shared big timer label and button.
                    if (Extractors[e.slot].Toggle.isOn)
                    {
                        SetTimerText(timeLeft);

                        if (!button.gameObject.activeSelf)
                        {
                            button.gameObject.SetActive(true);
                        }
                    }
                }
                // Slots absent from the model list show "Empty" and lose their image.
                foreach (var extractor in Extractors)
                {
                    if (!extractorIsActive[extractor.Slot])
                    {
                        extractor.SetTimerText(LocalizationManager.instance.GetLocalizedValue("Empty"));
                        extractor.HideItemImage();
                    }
                }
            }
        }

        private void SetTimerText(TimeSpan timeLeft)
        {
            // All three components are zero or positive for any non-negative span. A past end
            // time, such as -30 s, makes a component negative and takes the else branch.
            if (timeLeft.Seconds >= 0 && timeLeft.Minutes >= 0 && timeLeft.Hours >= 0)
            {
                TimeSpan freeTime = Common.Lobby.Functions.GetExtractFreeTime(GameClient.Network.LobbyNet.instance.Users, GameClient.Network.LobbyNet.instance.CurrentProfile.UserId, ItemsManager.Instance.LevelId);
                // The cost is the time remaining beyond the free allowance, rounded up to whole
                // hours. For example, 2h10m left with 30m free leaves 1h40m, which is 1.67 hours
                // and rounds up to 2. Any remaining time at or below the free allowance gives 0,
                // which hides the cost.
                int cost = (int)Math.Ceiling((timeLeft - freeTime).TotalSeconds / 3600d);     
                if (!timerLabel.gameObject.activeSelf)
                {
                    timerLabel.gameObject.SetActive(true);
                }

                var minutes = LocalizationManager.instance.GetLocalizedValue("MinutesShort");
                var timeLeftText = LocalizationManager.instance.GetLocalizedValue("TimeLeft");
                // Shows hours and minutes when at least an hour remains, and minutes and seconds
                // otherwise.
                if (timeLeft.Hours > 0)
                {
                    var hours = LocalizationManager.instance.GetLocalizedValue("HoursShort");
                    timerLabel.text = string.Format("{4} {0:00}{2} {1:00}{3}", timeLeft.Hours, timeLeft.Minutes, hours, minutes ,timeLeftText);
                }
                else
                {
                    var seconds = LocalizationManager.instance.GetLocalizedValue("SecondsShort");
                    timerLabel.text = string.Format("{4} {0:00}{2} {1:00}{3}", timeLeft.Minutes, timeLeft.Seconds, minutes, seconds ,timeLeftText);
                }

                if (cost < 1)
                {
                    if (buttonCostLabel.gameObject.activeSelf)
                    {
                        buttonCostLabel.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (!buttonCostLabel.gameObject.activeSelf)
                    {
                        buttonCostLabel.gameObject.SetActive(true);
                    }
                    buttonCostLabel.text = Convert.ToString(cost);
                }
                buttonLabel.text = LocalizationManager.instance.GetLocalizedValue("Open");
            }
            else
            {
                // The extraction has finished: the timer and cost are hidden, and the button reads
                // "Open".
                buttonLabel.text = LocalizationManager.instance.GetLocalizedValue("Open");

                timerLabel.gameObject.SetActive(false);
                if (buttonCostLabel.gameObject.activeSelf)
                {
                    buttonCostLabel.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// An optional list lets a caller that has already read the model pass it in. A null list
        /// reads model.ExtractorsInfo.
        /// </summary>
        private void UpdateItemsImages(ActiveExtractor[] extractorsInfo = null)
        {
            if (extractorsInfo == null)
            {
                extractorsInfo = model.ExtractorsInfo; 
            }
            // With no extractions, every per-slot button is hidden and only the general open
            // button is shown.
            if (extractorsInfo.Length == 0)
            {
                foreach (var button in openButtonsActive)
                {
                    button.SetActive(false);
                }
                openButtonGeneral.gameObject.SetActive(true);
            }
            else
            {
                openButtonGeneral.gameObject.SetActive(false);
                // Has a fixed size of 3, so each extractorInfo.slot must be below 3.
                var buttonIsActive = new bool[3];
                foreach (var extractorInfo in extractorsInfo)
                {
                    Extractors[extractorInfo.slot].UpdateItemImage(extractorInfo);
                    openButtonsActive[extractorInfo.slot].UpdateItemImage(extractorInfo);
                    buttonIsActive[extractorInfo.slot] = true;
                }
                // Buttons for slots with no extraction are hidden.
                for (var i = 0; i < openButtonsActive.Length; i++)
                {
                    openButtonsActive[i].SetActive(buttonIsActive[i]);
                }
            }
        }

        private void StartExtractorsTimersUpdate()
        {
            updateExtractorsCoroutine = StartCoroutine(ExtractorViewUpdateIEnumerator());
        }

        private void StopExtractorTimersUpdate()
        {
            if (updateExtractorsCoroutine != null)
            {
                StopCoroutine(updateExtractorsCoroutine);
            }
        }

        /// <summary>
        /// Adds up frame time and runs UpdateExtractorsViews once the total exceeds the delay, then
        /// resets to 0 and drops any overshoot. At 60 fps with a 0.5 s delay, this is about every
        /// 31st frame. The loop ends only when the coroutine is stopped or its object is disabled.
        /// </summary>
        private IEnumerator ExtractorViewUpdateIEnumerator()
        {
            float timer = 0;
            while (true)
            {
                timer += Time.deltaTime;
                if (timer > ExtractorViewUpdateDelay)
                {
                    UpdateExtractorsViews();
                    timer = 0;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Wraps one quick-open button: the chest icon, the countdown, and the "ready" look shown
        /// when no timer runs.
        /// </summary>
        private class OpenButton
        {
            private Transform transform;
            private Button button;
            private DownloadableIcon itemIcon;
            private Text timerLabel; 
            private Image timerImage;
            private Text readyLabel;
            private Image readyImage;

            /// <summary>
            /// The timer image and the ready label and image are mutually exclusive, and this one
            /// flag switches both.
            /// </summary>
            private bool isTimerActive { get { return timerImage.enabled; } set { timerImage.enabled = value; readyLabel.enabled = !value; readyImage.enabled = !value; } }


            public OpenButton(Transform transform)
            {
                this.transform = transform;
                button = transform.GetComponent<Button>();

                itemIcon = transform.FindChildComponent<DownloadableIcon>("ImageFill*/ChestImage*");
                timerLabel = transform.FindChildComponent<Text>("Timer*/Text*");
                timerImage = transform.FindChildComponent<Image>("Timer*/Image*");
                readyLabel = transform.FindChildComponent<Text>("ReadyImage*/Text*");
                readyImage = transform.FindChildComponent<Image>("ReadyImage*/");

                // Each button starts in the ready state until a non-negative time arrives.
                isTimerActive = false;
            }

            public void UpdateItemImage(ActiveExtractor extractorInfo)
            {
                var spriteName = ItemsManager.Instance.GetItemById(extractorInfo.extract).name;
                itemIcon.DownloadIcon(spriteName, GameClient.Resources.ResourceType.ChestImages);
            }
            public void SetActive(bool state)
            {
                transform.gameObject.SetActive(state);
            }
            public void SetTimerText(TimeSpan timeLeft)
            {
                // Uses the same non-negative test as the panel. An ended timer clears its text and
                // switches to the ready look.
                if (timeLeft.Seconds >= 0 && timeLeft.Minutes >= 0 && timeLeft.Hours >= 0)
                {
                    var minutes = LocalizationManager.instance.GetLocalizedValue("MinutesShort");
                    if (timeLeft.Hours > 0)
                    {
                        var hours = LocalizationManager.instance.GetLocalizedValue("HoursShort");
                        timerLabel.text = string.Format("{0:00}{2} {1:00}{3}", timeLeft.Hours, timeLeft.Minutes, hours, minutes);
                    }
                    else
                    {
                        var seconds = LocalizationManager.instance.GetLocalizedValue("SecondsShort");
                        timerLabel.text = string.Format("{0:00}{2} {1:00}{3}", timeLeft.Minutes, timeLeft.Seconds, minutes, seconds);
                    }
                    if (!isTimerActive)
                    {
                        isTimerActive = true;
                    }
                }
                else
                {
                    timerLabel.text = "";
                    if (isTimerActive)
                    {
                        isTimerActive = false;
                    }
                }
            }
            public void AddListener(Action callback)
            {
                // Replaces any earlier callback, so repeated binding never stacks handlers.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    callback.Invoke();
                });
            }

        }
    }
}
