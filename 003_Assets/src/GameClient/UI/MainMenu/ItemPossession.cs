/*
 * Owned stack of a plain item: a copy of its base description plus the amount and possession id.
 */
namespace GameClient.UI.MainMenu
{
    public class ItemPossession : BaseItemInfo, IItemPossession
    {
        public ItemPossession(BaseItemInfo item, int amount, ulong possessionId) : base(item)
        {
            Amount = amount;
            PossessionId = possessionId;
        }

        public ulong PossessionId { get; private set; }
        public int Amount { get; private set; }
    }
}
