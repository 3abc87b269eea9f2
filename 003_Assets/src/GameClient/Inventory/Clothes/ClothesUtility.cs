/*
 * Maps each clothes slot to the name of its character body object, for callers that look that
 * object up by slot. The static constructor builds the table once, before first use. A slot
 * missing from the table makes the lookup throw NotImplementedException instead of returning null.
 */
using System;
using UnityEngine;

using System.Collections.Generic;
namespace GameClient.Inventory.Clothes
{
    public static class ClothesUtility
    {
        public static readonly Dictionary<ClothesSlot, string> ClothesObjectNames;

        public static string GetObjectNameForClothesSlot(ClothesSlot clothesSlot)
        {
            string boneName;
            // Any ClothesSlot value not listed in the static constructor ends up in the throw
            // below.
            if(!ClothesObjectNames.TryGetValue(clothesSlot, out boneName))
            {
                throw new NotImplementedException("Could not find clothes object name for ClothesSlot");
            }
            return boneName;
        }

        static ClothesUtility()
        {
            // Thirteen slots are listed; each new ClothesSlot value needs a matching entry here.
            Dictionary<ClothesSlot, string> dict = new Dictionary<ClothesSlot, string>
                {
                    {ClothesSlot.Head, "base_male_head"},
                    {ClothesSlot.Scalp, "base_male_scalp"},
                    {ClothesSlot.Neck, "base_male_neck"},
                    {ClothesSlot.Torso, "base_male_chest"},
                    {ClothesSlot.Shoulders, "base_male_shoulders"},
                    {ClothesSlot.Upperarms, "base_male_upperarms"},
                    {ClothesSlot.Forearms, "base_male_forearms"},
                    {ClothesSlot.Hands, "base_male_hands"},
                    {ClothesSlot.Highlegs, "base_male_body"},
                    {ClothesSlot.Pelvis, "base_male_pelvis"},
                    {ClothesSlot.Thighs, "base_male_thighs"},
                    {ClothesSlot.Calves, "base_male_calves"},
                    {ClothesSlot.Toes, "base_male_toes"}
                };
            ClothesObjectNames = dict;
        }
    }
}
