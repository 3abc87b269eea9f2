/*
 * Describes an equippable item type: per-level stats, upgrade recipes, craft recipe and level
 * requirement, plus values fetched lazily from LobbyNet tables. The slot passed to the constructor
 * decides resource type and category. The worn and broken damage reductions are static, so all
 * instances share them, and they are read from card modifier tables on first use.
 */
using System;
using System.Collections.Generic;
using GameClient.Resources;
using GameClient.Network;
using Common;
using System.Linq;

namespace GameClient.UI.MainMenu
{
    public class EquipItemInfo : BaseItemInfo, IComparable<EquipItemInfo>
    {
        /// <summary>
        /// Cached percentages shared by all items. 0 means not yet loaded, so a real result of 0 or
        /// a missing modifier makes every read query again.
        /// </summary>
        static int wornDamageReduce;
        static int brokenDamageReduce;
        int repairCost;
        public Recipe CraftRecipe { get; set; }

        /// <summary>
        /// Both dictionaries are keyed by item level. The copy constructor shares them rather than
        /// cloning them, so changes made through a copy also affect the original.
        /// </summary>
        public Dictionary<int, IItemStats> Stats = new Dictionary<int, IItemStats>();
        public Dictionary<int, Recipe> UpgradeRecipes = new Dictionary<int, Recipe>();

        public int LevelRequirement { get; protected set; }
        /// <summary>
        /// Levels count one more than the upgrade recipes, e.g. recipes for levels 2 and 3 give 3
        /// levels.
        /// </summary>
        public int LevelsAmount { get { return UpgradeRecipes.Count + 1; } }

        public EquipItemInfo(EquipItemInfo item) : base(item)
        {
            Stats = item.Stats;
            UpgradeRecipes = item.UpgradeRecipes;
            CraftRecipe = item.CraftRecipe;
            LevelRequirement = item.LevelRequirement;
        }

        public EquipItemInfo(ulong id, string itemName, EquipmentSlot slotMask, int levelRequirement)
            : base(id, itemName, slotMask, ResourceType.Armor, ItemCategory.Armor)
        {
            LevelRequirement = levelRequirement;

            // Overrides the Armor values passed to the base constructor: weapon slots become
            // weapons, the four consumable slots consumables, None general with no category, and
            // any other slot clothes.
            switch (Slot)
            {
                case EquipmentSlot.PrimaryWeapon:
                    ResourceType = ResourceType.Weapon;
                    ItemCategory = ItemCategory.PrimaryWeapon;
                    break;
                case EquipmentSlot.SecondaryWeapon:
                    ResourceType = ResourceType.Weapon;
                    ItemCategory = ItemCategory.SecondaryWeapon;
                    break;
                case EquipmentSlot.ActiveConsumable0:
                case EquipmentSlot.ActiveConsumable1:
                case EquipmentSlot.PassiveConsumable0:
                case EquipmentSlot.PassiveConsumable1:
                    ResourceType = ResourceType.Consumables;
                    ItemCategory = ItemCategory.Consumables;
                    break;
                case EquipmentSlot.None:
                    ResourceType = ResourceType.General;
                    ItemCategory = ItemCategory.HasNotCategory;
                    break;
                default:
                    ResourceType = ResourceType.Clothes;
                    ItemCategory = ItemCategory.Armor;
                    break;
            }
        }

        public static int WornDamageReduce
        {
            get
            {
                if (wornDamageReduce == 0)
                {
                    var wornCardId = LobbyNet.instance.Cards.card.First(card => card.name == "weapon_worn");

                    ModifierValue value = new ModifierValue();
                    if (LobbyNet.instance.Cards.modifierValue.TryCopyFirst(card => card.card == wornCardId, ref value))
                    {
                        // A modifier value v becomes the percent lost, e.g. v = 0.75 gives (1 -
                        // 0.75) * 100 = 25. The int cast truncates fractions.
                        wornDamageReduce = (int)((1 - value.value) * 100);
                    }
                }

                return wornDamageReduce;
            }
        }

        public static int BrokenDamageReduce
        {
            get
            {
                if (brokenDamageReduce == 0)
                {
                    var brokenCardId = LobbyNet.instance.Cards.card.First(card => card.name == "weapon_broken");

                    ModifierValue value = new ModifierValue();
                    if (LobbyNet.instance.Cards.modifierValue.TryCopyFirst(card => card.card == brokenCardId, ref value))
                    {
                        brokenDamageReduce = (int)((1 - value.value) * 100);
                    }
                }

                return brokenDamageReduce;
            }
        }

        public int ArsenalGroup
        {
            // Reads the craft recipe's category, so CraftRecipe must be set first.
            get { return CraftRecipe.ArsenalCategory; }
        }

        public int RepairCost
        {
            get
            {
                // Cached after the first lookup; an item with no repair row falls back to a cost
                // of 1.
                if (repairCost == 0)
                {
                    RepairItem repair = new RepairItem();
                    if (LobbyNet.instance.Items.repairItem.TryGetCopy(Id, ref repair))
                    {
                        repairCost = repair.repairCost;
                    }
                    else
                    {
                        repairCost = 1;
                    }
                }
                return repairCost;
            }
        }

        public int CompareTo(EquipItemInfo item)
        {
            // A null item sorts before any item.
            if (item == null)
            {
                return 1;
            }
            return Id.CompareTo(item.Id);
        }
    }
}
