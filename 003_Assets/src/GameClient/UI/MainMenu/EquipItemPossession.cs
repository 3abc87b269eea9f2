/*
 * Represents owned equipment: an EquipItemInfo copy plus the owned level, amount and possession
 * id. Stats, next recipe, equipped state and health derive from that level and from live LobbyNet
 * tables. Level 0 is read as the item's first level when choosing stats. The lease variant below
 * pairs a leased item with the player's possession and measures remaining time in server time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using GameClient.Network;
using UnityEngine;

namespace GameClient.UI.MainMenu
{
    public class EquipItemPossession : EquipItemInfo, IItemPossession, IComparable<EquipItemPossession>, IEquatable<EquipItemInfo>, IEquatable<EquipItemPossession>
    {
        public EquipItemPossession(EquipItemInfo itemInfo, int level, ulong possessionId, int amount) : base(itemInfo)
        {
            Level = level;
            Amount = amount;
            PossessionId = possessionId;
        }

        public int Amount { get; private set; }

        public ulong PossessionId { get; private set; }

        public IItemStats NextLevelStats
        {
            get
            {
                int nextLevel = 0;

                // At max level the current level's stats are shown again, e.g. level 3 of 3
                // returns Stats[3]. Otherwise level 0 reads Stats[1] and level n reads Stats[n +
                // 1].
                if (IsMaxLevel)
                {
                    nextLevel = Level == 0 ? 1 : Level;
                }
                else
                {
                    nextLevel = Level + 1;
                }

                try
                {
                    return Stats[nextLevel];
                }
                catch (KeyNotFoundException e)
                {
                    var messageError = string.Format("Item {0} doesn't contains level {1} stats, check it in ItemsTableEditor! {2}", Name, nextLevel, e);
                    ClientMonitor.instance.Log.Error(Common.Debug.LogTag.Game, messageError);
                    Debug.LogWarning(messageError);
                    return new EquipItemStats();
                }
            }
        }

        public IItemStats CurrentStats
        {
            get
            {
                // A missing stats entry logs a warning and yields empty stats for every category.
                try
                {
                    return Level == 0 ? Stats[1] : Stats[Level];
                }
                catch (KeyNotFoundException)
                {
                    Debug.LogWarning(string.Format("Check weaponDisplayStats for item '{0}, level {1}'", Name, Level));

                    if (ItemCategory == ItemCategory.Armor)
                    {
                        return new EquipItemStats();
                    }
                    else
                    {
                        return new EquipItemStats();
                    }
                }
            }
        }

        public Recipe Recipe
        {
            get
            {
                // Max level has no next recipe, so an empty Recipe is returned. Below max, level n
                // returns the upgrade recipe keyed n + 1, e.g. level 2 gives UpgradeRecipes[3],
                // and level 0 returns CraftRecipe.
                if (IsMaxLevel)
                {
                    ClientMonitor.logger.Warning(Common.Debug.LogTag.Game, "Recipe for max level item requested... 'new Recipe()' returned");
                    return new Recipe();
                }

                if (Level != 0)
                {
                    return UpgradeRecipes[Level + 1];
                }

                return CraftRecipe;
            }
        }

        public int Level { get; private set; }

        public bool IsMaxLevel
        {
            get
            {
                // Level 0 is never max. Otherwise max is the highest upgrade key, or any nonzero
                // level when there are no upgrades; e.g. keys {2, 3} make only level 3 max.
                if (Level == 0)
                {
                    return false;
                }
                else
                {
                    return UpgradeRecipes.Count == 0 || Level == UpgradeRecipes.Keys.Max();
                }
            }
        }

        public bool IsEquipped { get { return LobbyNet.instance.CurrentProfile.IsEquipped(this); } }

        public int CompareTo(BaseItemInfo item)
        {
            if (item == null)
            {
                return 1;
            }
            return Id.CompareTo(item.Id);
        }

        public int CompareTo(EquipItemPossession item)
        {
            if (item == null)
            {
                return 1;
            }
            return Id.CompareTo(item.Id);
        }

        public int Health
        {
            get
            {
                PossessionHealth health = new PossessionHealth();
                // Health is looked up by possession id; a possession without a health row reports
                // 100.
                if (LobbyNet.instance.Users.possessionHealth.TryGetCopy(PossessionId, ref health))
                {
                    return health.health;
                }
                return 100;
            }
        }

        /// <summary>
        /// Compares item ids only, so two possessions of one item type are equal whatever their
        /// level or possession id.
        /// </summary>
        public bool Equals(EquipItemInfo itemInfo)
        {
            return Id == itemInfo.Id;
        }

        public bool Equals(EquipItemPossession itemInfo)
        {
            if (itemInfo == null)
            {
                Debug.LogWarning("null object passed into Equals function");
                return false;
            }

            return Id == itemInfo.Id;
        }
    }

    public class LeaseEquipItemPossession : LeaseEquipItemInfo
    {
        public LeaseEquipItemPossession(LeaseEquipItemInfo item) : base(item, item.LeaseRecipes)
        {
            // The possession id is queried once here, while TimeLeft looks the possession up by
            // item id on every read.
            PossessionId = LobbyNet.instance.CurrentProfile.QueryPossessionId(item.Id);
        }

        public ulong PossessionId { get; private set; }
        public TimeSpan TimeLeft
        {
            get
            {
                Possession possession = new Possession();

                LobbyNet.instance.Users.possession.TryCopyFirst(pos => pos.item == Id, ref possession);

                // Subtracting ClientServerTimeDiff from the local clock turns now into server time
                // before it is subtracted from expireTime.
                return possession.expireTime.Subtract(DateTime.Now.Subtract(MainMenuModel.ClientServerTimeDiff));
            }
        }
    }
}
