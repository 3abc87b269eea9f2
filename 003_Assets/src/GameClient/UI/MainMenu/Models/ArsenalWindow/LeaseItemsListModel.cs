/*
 * Tracks which lease items the player holds with time left, and raises an event when the soonest
 * lease runs out. The first read of AllItems collects each LeaseEquipItemInfo from ItemsManager,
 * creates the possessed list, runs UpdatePossessedItems and connects the timer, so it must come
 * before OnUserInfoRefresh or FindItemInPossessed. Each update rebuilds the possessed list from
 * lobby possession records and starts a System.Timers timer for the lease that ends first. The
 * timer's Elapsed handler posts back to the captured SynchronizationContext, where the list is
 * rebuilt and onItemLeaseDurationOver is raised. GetIsItAllowedToGoIntoBattle refuses a leased
 * weapon that is no longer held.
 */
using System;
using Common.Debug;
using GameClient.Managers;
using GameClient.Network;
using System.Collections.Generic;
using System.Timers;
using Common;

namespace GameClient.UI.MainMenu.Models.ArsenalWindow
{
    public sealed class LeaseItemsListModel
    {
        private bool leaseItemsInited = false;
        private List<LeaseEquipItemInfo> allItems = new List<LeaseEquipItemInfo>();
        private List<LeaseEquipItemPossession> possessedItems;
        private Timer timer = new Timer();
        /// <summary>
        /// Raised after each timer-driven update, receiving the value of itemWithMinLeaseDurationId
        /// at that point.
        /// </summary>
        public Action<ulong> onItemLeaseDurationOver;
        /// <summary>
        /// Item id with the least time left, as found by the most recent update that found a held
        /// lease.
        /// </summary>
        private ulong itemWithMinLeaseDurationId;

        public LeaseEquipItemInfo[] AllItems
        {
            get
            {
                if (!leaseItemsInited)
                {
                    leaseItemsInited = true;
                    foreach (EquipItemInfo item in ItemsManager.Instance.EquipItems)
                    {
                        if (item is LeaseEquipItemInfo)
                        {
                            allItems.Add(item as LeaseEquipItemInfo);
                        }
                    }
                    allItems.Sort((item1, item2) => { return item1.LevelRequirement.CompareTo(item2.LevelRequirement); });
                    possessedItems = new List<LeaseEquipItemPossession>();
                    UpdatePossessedItems();
                    // Captured on the thread that first reads AllItems; Elapsed posts there so
                    // updates run on that thread and not on the timer's pool thread.
                    System.Threading.SynchronizationContext mainContext = System.Threading.SynchronizationContext.Current;
                    System.Threading.SendOrPostCallback onLeaseTimer = (object state) =>
                    {
                        UpdatePossessedItems();
                        if (onItemLeaseDurationOver != null)
                            onItemLeaseDurationOver(itemWithMinLeaseDurationId);
                    };
                    timer.Elapsed += (object source, ElapsedEventArgs args) => 
                    {
                        if (mainContext != null)
                            mainContext.Post(onLeaseTimer, null);
                        else
                            onLeaseTimer(null);
                    };

                    ClientMonitor.logger.Log(LogTag.UI, "Lease items inited");
                }

                return allItems.ToArray();
            }
        }

        public LeaseEquipItemPossession FindItemInPossessed(ulong itemId)
        {
            LeaseEquipItemPossession item = ItemsManager.Instance.SearchItemInCollection<LeaseEquipItemPossession>(itemId, possessedItems);
            return item;
        }

		public LeaseEquipItemInfo TryFindItem(ulong itemId)
        {
            LeaseEquipItemInfo item = ItemsManager.Instance.SearchItemInCollection<LeaseEquipItemInfo>(itemId, allItems);
            return item;
        }

        /// <summary>
        /// Returns false only when the equipped weapon is a lease item the player no longer holds;
        /// a weapon that is not a lease item is always allowed.
        /// </summary>
        public bool GetIsItAllowedToGoIntoBattle()
        {
            EquipItemPossession weapon = MainMenuApplication.Instance.Model.ArsenalPanelModel.WeaponsListModel.EquippedWeapon;
            LeaseEquipItemInfo itemInfo = ItemsManager.Instance.SearchItemInCollection<LeaseEquipItemInfo>(weapon.Id, allItems);
            if (itemInfo != null && FindItemInPossessed(itemInfo.Id) == null)
            {
                return false;
            }
            return true;
        }

        public void OnUserInfoRefresh()
        {
            UpdatePossessedItems();
        }

        private void UpdatePossessedItems()
        {
            Possession possession = new Common.Possession();
            double nextUpdateAfter = 0;
            possessedItems.Clear();
            // Stopped first, so an update that finds no held leases leaves the timer off.
            timer.Stop();
            for (int i = 0; i < allItems.Count; ++i)
            {
                if (LobbyNet.instance.Users.possession.TryCopyFirst(item => item.item == allItems[i].Id, ref possession))
                {
                    // Remaining time is expireTime minus the estimated server time (local now
                    // minus ClientServerTimeDiff). A lease ending 30 s after that estimate gives
                    // 30000 ms.
                    TimeSpan currencyLifeTime = possession.expireTime.Subtract(DateTime.Now.Subtract(MainMenuModel.ClientServerTimeDiff));
                    if (currencyLifeTime > TimeSpan.Zero)
                    {
                        possessedItems.Add(new LeaseEquipItemPossession(allItems[i]));
                        // A value of 0 means nothing has been found yet, so the first positive
                        // remaining time always sets it.
                        if (nextUpdateAfter > currencyLifeTime.TotalMilliseconds || nextUpdateAfter == 0)
                        {
                            nextUpdateAfter = currencyLifeTime.TotalMilliseconds;
                            itemWithMinLeaseDurationId = possession.item;
                        }
                    }
                }
            }
            // Leaves allItems in Id order after every update.
            allItems.Sort((item1, item2) => { return item1.Id.CompareTo(item2.Id); });
            if (possessedItems.Count > 0)
            {
                // One extra millisecond makes the timer fire after the lease has ended; leases
                // with 30 s and 90 s left give an interval of 30001 ms.
                timer.Interval = nextUpdateAfter + 1;
                timer.Start();            
            }

            ClientMonitor.logger.Log(LogTag.GameModel, "Possessed lease items count updated. Count: "  + possessedItems.Count + ", next update after: " + nextUpdateAfter + " ms");
        }
    }
}
