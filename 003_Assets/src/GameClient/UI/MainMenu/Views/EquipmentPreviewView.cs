/*
 * Shows the player's current loadout as one icon and click handler per equipment slot, plus level,
 * health or lease-timer details for the primary weapon. Awake binds the slot icons and handlers
 * and caches localized strings. Start and RefreshUserInfo read the profile's current loadout and
 * call UpdateSlotPreview for each slot, using the lease overload when the primary weapon appears
 * in the lease list. Clicking a slot opens its arsenal category and selects the item there. The
 * leasedItem field links the preview methods to Update: the lease overload sets it, the regular
 * primary-weapon path clears it, and while it is set Update rewrites the remaining time about once
 * per second.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Debug;
using GameClient.UI.MainMenu.Views.Arsenal;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views
{
    /// <summary>
    /// Вводит информацию об оружии и снаряжении.
    /// </summary>
    public sealed class EquipmentPreviewView : MonoBehaviour
    {
        /// <summary>
        /// Интревал обновления таймера аренды.
        /// </summary>
        private const float TIMER_REFRESH_RATE = 1f;

        #region Графические компоненты

        /// <summary>
        /// Both dictionaries get the same five slots in BindGameObjects. For any other slot their
        /// indexers throw, so the regular UpdateSlotPreview checks icons first.
        /// </summary>
        private Dictionary<EquipmentSlot, DownloadableIcon> icons = new Dictionary<EquipmentSlot, DownloadableIcon>();
        private Dictionary<EquipmentSlot, SelectableItemHandler> onClickHandlers = new Dictionary<EquipmentSlot, SelectableItemHandler>();
        
        /// <summary>
        /// Лэйбл уровня оружия (Рим. сифра).
        /// </summary>
        private Text primaryWeaponLevelLabel;

        /// <summary>
        /// Текст отображающий здоровье главного оружия.
        /// Также исопльзуется для отоборажения оставшегося времени аренды.
        /// </summary>
        private Text weaponHealthLabel;

        /// <summary>
        /// Иконка отображающая, что можно прочинить оружие.
        /// </summary>
        private Image repairImage;

        /// <summary>
        /// Иконка часов, котора отображается при аренде.
        /// </summary>
        private Image clockImage;

        #endregion Графические компоненты

        #region Кешированные локализованные строки

        private string secondsLocalizedText;
        private string minutesLocalizedText;
        private string hoursLocalizedText;
        private string daysLocalizedText;
        private string leaseTimeIsOverLocalizedText;

        #endregion Кешированные локализованные строки

        /// <summary>
        /// Awake runs before Start, so the icons, handlers and strings exist by the time
        /// LoadCurrentItems fills the slots.
        /// </summary>
        private void Awake()
        {
            BindGameObjects();
            GetLocalizedTexts();
        }

        private void Start()
        {
            LoadCurrentItems();
        }

        private void GetLocalizedTexts()
        {
            secondsLocalizedText = LocalizationManager.instance.GetLocalizedValue("SecondsShort");
            minutesLocalizedText = LocalizationManager.instance.GetLocalizedValue("MinutesShort");
            hoursLocalizedText = LocalizationManager.instance.GetLocalizedValue("HoursShort");
            daysLocalizedText = LocalizationManager.instance.GetLocalizedValue("DaysShort");
            leaseTimeIsOverLocalizedText = LocalizationManager.instance.GetLocalizedValue("LeaseTimeIsOver");
        }

        /// <summary>
        /// Загружает информацию по предметам профиля и загружает их иконки.
        /// </summary>
        private void LoadCurrentItems()
        {
            var currentLoadout = GameClient.Network.LobbyNet.instance.CurrentProfile.CurrentLoadout;
            var leaseItemsList = MainMenuApplication.Instance.Model.ArsenalPanelModel.LeaseItemsListModel;

            // Records which slot is being read, so the catch block can report which slot the
            // loadout lacks.
            EquipmentSlot currentSlot = EquipmentSlot.None;
            try
            {
                currentSlot = EquipmentSlot.PrimaryWeapon;
                // Looks up the equipped primary weapon's id in the lease list. A hit is shown
                // through the lease overload, which starts the countdown; a miss uses the regular
                // overload.
                var leaseItemInfo = leaseItemsList.TryFindItem(currentLoadout.Content[EquipmentSlot.PrimaryWeapon].Id);
                if (leaseItemInfo != null)
                {
                    UpdateSlotPreview(new LeaseEquipItemPossession(leaseItemInfo));
                }
                else
                {
                    UpdateSlotPreview(currentLoadout.Content[EquipmentSlot.PrimaryWeapon]);
                }
                
                currentSlot = EquipmentSlot.Helmet;
                UpdateSlotPreview(currentLoadout.Content[EquipmentSlot.Helmet]);

                currentSlot = EquipmentSlot.BodyGear;
                UpdateSlotPreview(currentLoadout.Content[EquipmentSlot.BodyGear]);

                currentSlot = EquipmentSlot.Pants;
                UpdateSlotPreview(currentLoadout.Content[EquipmentSlot.Pants]);

                // The consumable is read last, so a missing consumable skips nothing. A missing
                // earlier slot, however, leaves every later slot unrefreshed.
                currentSlot = EquipmentSlot.ActiveConsumable0;
                UpdateSlotPreview(currentLoadout.Content[EquipmentSlot.ActiveConsumable0]);
            }
            catch (KeyNotFoundException)
            {
                // An empty consumable slot is not logged. Any other missing slot is reported both
                // as a monitor warning and as a Unity error.
                if (currentSlot != EquipmentSlot.ActiveConsumable0)
                {
                    ClientMonitor.logger.Warning(LogTag.Client, "User does't have equipped item in slot: " + currentSlot);
                    Debug.LogError("User does't have equipped item in slot: " + currentSlot);
                }
            }
        }

        private void BindGameObjects()
        {
            var currentTransform = this.transform;

            primaryWeaponLevelLabel = currentTransform.FindChildComponent<Text>("Weapon*/Level*");
            weaponHealthLabel = currentTransform.FindChildComponent<Text>("Weapon*/RepairImage*/Text*");

            // Every slot uses the same icon path under its own root object, and the handlers below
            // sit on those same roots.
            icons.Add(EquipmentSlot.PrimaryWeapon, currentTransform.FindChildComponent<DownloadableIcon>("Weapon*/WeaponImgFill*/WeaponImg*"));
            icons.Add(EquipmentSlot.Helmet, currentTransform.FindChildComponent<DownloadableIcon>("Head*/WeaponImgFill*/WeaponImg*"));
            icons.Add(EquipmentSlot.BodyGear, currentTransform.FindChildComponent<DownloadableIcon>("Body*/WeaponImgFill*/WeaponImg*"));
            icons.Add(EquipmentSlot.Pants, currentTransform.FindChildComponent<DownloadableIcon>("Legs*/WeaponImgFill*/WeaponImg*"));
            icons.Add(EquipmentSlot.ActiveConsumable0, currentTransform.FindChildComponent<DownloadableIcon>("Consumables*/WeaponImgFill*/WeaponImg*"));

            onClickHandlers.Add(EquipmentSlot.PrimaryWeapon, 
                currentTransform.FindChildComponent<SelectableItemHandler>("Weapon*"));
            onClickHandlers.Add(EquipmentSlot.Helmet, 
                currentTransform.FindChildComponent<SelectableItemHandler>("Head*"));
            onClickHandlers.Add(EquipmentSlot.BodyGear, 
                currentTransform.FindChildComponent<SelectableItemHandler>("Body*")); 
            onClickHandlers.Add(EquipmentSlot.Pants, 
                currentTransform.FindChildComponent<SelectableItemHandler>("Legs*")); 
            onClickHandlers.Add(EquipmentSlot.ActiveConsumable0, 
                currentTransform.FindChildComponent<SelectableItemHandler>("Consumables*"));

            repairImage = currentTransform.FindChildComponent<Image>("Weapon*/RepairImage*");
            clockImage = currentTransform.FindChildComponent<Image>("Weapon*/ClockImage*");
        }

        /// <summary>
        /// Обновляет предмет, отображаемый в указанном слоте экипировки.
        /// </summary>
        public void UpdateSlotPreview(EquipItemPossession item)
        {
            // An unbound slot throws before any icon or handler changes.
            if (!icons.ContainsKey(item.Slot))
            {
                throw new NotImplementedException(string.Format("Icon downloading for slot {0} doesn't implemented", item.Slot));
            }

            // An amount of zero is treated as an empty slot: the icon is hidden, the click is
            // cleared, and the method returns before any slot-specific setup.
            if (item.Amount == 0)
            {
                HideIcon(item.Slot);
                return;
            }

            icons[item.Slot].DownloadIcon(item);
            switch (item.Slot)
            {
                case EquipmentSlot.Helmet:
                case EquipmentSlot.BodyGear:
                case EquipmentSlot.Pants:
                    onClickHandlers[item.Slot].OnPointerDownCallback = () =>
                    {
                        MainMenuApplication.Instance.View.ArsenalView.OpenCategory(item.ItemCategory);
                        MainMenuApplication.Instance.View.ArsenalView.ClothesListView.SelectItem(item);
                    };
                    break;

                case EquipmentSlot.ActiveConsumable0:
                    onClickHandlers[item.Slot].OnPointerDownCallback = () =>
                    {
                        MainMenuApplication.Instance.View.ArsenalView.OpenCategory(item.ItemCategory);
                        MainMenuApplication.Instance.View.ArsenalView.ConsumablesListView.SelectItem(item);
                    };
                    break;

                case EquipmentSlot.PrimaryWeapon:
                    // Clearing leasedItem stops Update's countdown, and the clock icon is swapped
                    // for the repair icon because the shared label now shows health.
                    leasedItem = null;
                    repairImage.enabled = true;
                    clockImage.enabled = false;
                    primaryWeaponLevelLabel.text = (item.Level).ToRomanString();
                    onClickHandlers[item.Slot].OnPointerDownCallback = () =>
                    {
                        MainMenuApplication.Instance.View.ArsenalView.OpenCategory(item.ItemCategory);
                        MainMenuApplication.Instance.View.ArsenalView.WeaponsListView.SelectItem(item);
                    };
                    int health = item.Health;
                    // The bounds are inclusive. Example: 85 and 80 use the undamaged color, 70 and
                    // 60 use the worn color, and 59 uses the broken color.
                    if (health >= 80)
                    {
                        weaponHealthLabel.color = NOT_DAMAGED_LABEL_COLOR;
                    }
                    else if (health >= 60)
                    {
                        weaponHealthLabel.color = WORN_LABEL_COLOR;
                    }
                    else
                    {
                        weaponHealthLabel.color = BROKEN_LABEL_COLOR;
                    }
                    weaponHealthLabel.text = item.Health.ToString();
                    break;
            }
        }

        public void UpdateSlotPreview(LeaseEquipItemPossession item)
        {
            // The icon is downloaded before the slot check, so a lease on another bound slot still
            // shows its icon; a slot missing from icons throws here.
            icons[item.Slot].DownloadIcon(item);
            if (item.Slot == EquipmentSlot.PrimaryWeapon)
            {
                // Setting leasedItem starts Update's countdown, and resetting isLeaseOver lets the
                // expired text be written again for this item.
                leasedItem = item;
                isLeaseOver = false;
                repairImage.enabled = false;
                clockImage.enabled = true;
                // Leased weapons show no level, and the health label is taken over by the timer.
                primaryWeaponLevelLabel.text = "";
                onClickHandlers[item.Slot].OnPointerDownCallback = () =>
                {
                    var arsenalView = MainMenuApplication.Instance.View.ArsenalView;
                    arsenalView.OpenCategory(item.ItemCategory);
                    arsenalView.WeaponsListView.SelectItem(item);
                };
            }
            else
            {
                ClientMonitor.instance.Log.Error(LogTag.Client, 
                    "Leased item can't have equipment slot " + item.Slot + ", item " + item.Id);
            }
        }

        /// <summary>
        /// Скрывает иконку в указанном слоте.
        /// </summary>
        public void HideIcon(EquipmentSlot slot)
        {
            // Both indexers throw KeyNotFoundException for a slot not bound in BindGameObjects.
            icons[slot].HideIcon();
            onClickHandlers[slot].OnPointerDownCallback = null;
        }

        /// <summary>
        /// Перезагружает список предметов пользователя.
        /// </summary>
        public void RefreshUserInfo()
        {
            // Re-reads the loadout and repeats the lease check, so switching between a leased and
            // a regular primary weapon turns the timer on or off.
            LoadCurrentItems();
        }

        /// <summary>
        /// Устанавливает уровень отображаемого оружия.
        /// </summary>
        public void SetWeaponLevel(int level)
        {
            primaryWeaponLevelLabel.text = level.ToRomanString();
        }

        /// <summary>
        /// Health-label colors picked by the thresholds in the regular UpdateSlotPreview.
        /// </summary>
        private static Color32 NOT_DAMAGED_LABEL_COLOR = new Color32(192, 198, 198, 255);
        private static Color32 WORN_LABEL_COLOR = new Color32(208, 149, 23, 255);
        private static Color32 BROKEN_LABEL_COLOR = new Color32(208, 80, 23, 255);

        /// <summary>
        /// Seconds accumulated since the last timer refresh; this only advances while a leased item
        /// is shown.
        /// </summary>
        private float timeFromLastTimerUpdate;
        private LeaseEquipItemPossession leasedItem;
        private bool isLeaseOver;

        /// <summary>
        /// While time remains, writes the formatted remaining time. Once it reaches zero, writes a
        /// zeroed text a single time, guarded by isLeaseOver so later ticks leave the label alone.
        /// </summary>
        private void UpdateLeasedItemTimer(LeaseEquipItemPossession item)
        {
            if (item.TimeLeft > TimeSpan.Zero)
            {
                weaponHealthLabel.text = MainMenuApplication.Instance.View.TimeSpanToString(item.TimeLeft);
            }
            else
            {
                if (!isLeaseOver)
                {
                    isLeaseOver = true;
                    // Formats both zeros as two digits, each followed by its localized minute or
                    // second suffix.
                    weaponHealthLabel.text = string.Format("{0:00}{2} {1:00}{3}", 0, 0, minutesLocalizedText, secondsLocalizedText);
                }
            }
        }

        private void Update()
        {
            if (leasedItem != null)
            {
                // Example: frame times 0.4, 0.4 and 0.3 add up to 1.1 and reach the one-second
                // rate on the third frame. The counter then resets to 0 and drops the extra 0.1,
                // so refreshes are at least a second apart.
                if (((timeFromLastTimerUpdate += Time.deltaTime) >= TIMER_REFRESH_RATE))
                {
                    timeFromLastTimerUpdate = 0f;
                    UpdateLeasedItemTimer(leasedItem);
                }
            }
        }
    }
}
