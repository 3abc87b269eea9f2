/*
 * Adds counts to materials. MaterialAmount is a material with an amount and serves as a recipe
 * ingredient. MaterialPossession extends it with the possession id of an owned stack. Comparison
 * and equality against possessions go by item id only.
 */
using System;
using Common;
using GameClient.Network;

namespace GameClient.UI.MainMenu
{
    // Materials 
    public class MaterialAmount : CraftMaterial, IComparable<MaterialPossession>, IEquatable<MaterialPossession>
    {
        public MaterialAmount(MaterialAmount materialAmount) : base(materialAmount)
        {
            Amount = materialAmount.Amount;
        }

        /// <summary>
        /// Copies through CraftMaterial's copy constructor, so Price is recomputed and relative
        /// searches start over.
        /// </summary>
        public MaterialAmount(CraftMaterial material, int amount) : base(material)
        {
            Amount = amount;
        }

        public int Amount { get; private set; }

        public int CompareTo(MaterialPossession possession)
        {
            if (possession == null)
            {
                return 1;
            }
            return Id.CompareTo(possession.Id);
        }

        public bool Equals(MaterialPossession possession)
        {
            if (possession.Id == Id)
            {
                return true;
            }
            return false;
        }
    }

    public class MaterialPossession : MaterialAmount, IItemPossession
    {
        public MaterialPossession(CraftMaterial material, int amount, ulong possessionId) : base(material, amount)
        {
            PossessionId = possessionId;
        }

        public ulong PossessionId { get; private set; }
    }
}
