/*
 * A plain holder pairing a bundle id with hard and soft amounts.
 */
namespace GameClient.UI.MainMenu
{
    public class PurchaseOptionInfo
    {
        public ulong BundleId;
        public int HardAmount;
        public int SoftAmount;
    }
}
