/*
 * Copies an equipment description and attaches an array of lease recipes to it; the stats
 * dictionary is shared with the source item.
 */
using GameClient.Network;
using UnityEngine;

namespace GameClient.UI.MainMenu
{
    public class LeaseEquipItemInfo : EquipItemInfo
    {
        public LeaseEquipItemInfo(EquipItemInfo item, LeaseRecipe[] recipes)
            : base(item)
        {
            LevelRequirement = item.LevelRequirement;
            Stats = item.Stats;
            LeaseRecipes = recipes;
            LevelRequirement = item.LevelRequirement;
        }

        public LeaseRecipe[] LeaseRecipes { get; private set; }
    }
}
