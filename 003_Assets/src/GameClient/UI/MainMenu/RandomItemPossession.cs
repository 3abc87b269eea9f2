/*
 * Chest content entry whose amount may range from MinAmount to MaxAmount; equality compares item
 * ids only and ignores the range.
 */
using System;

namespace GameClient.UI.MainMenu
{
    public class RandomItemPossession : BaseItemInfo, IEquatable<RandomItemPossession>
    {
        public RandomItemPossession(BaseItemInfo item, uint minAmount, uint maxAmount) : base(item)
        {
            MinAmount = minAmount;
            MaxAmount = maxAmount;
        }

        public uint MinAmount { get; set; }
        public uint MaxAmount { get; set; }

        public bool Equals(RandomItemPossession otherItem)
        {
            if (Id == otherItem.Id)
            {
                return true;
            }
            return false;
        }
    }
}
