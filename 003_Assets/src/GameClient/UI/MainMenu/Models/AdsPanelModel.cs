/*
 * Reads the hard currency reward for watching an ad from lobby item data, once, at construction.
 * It finds the bundle named ad_reward, then the bundle content that gives hard currency for that
 * bundle, and copies that entry's amount into AwardAmount. If the copy fails, a warning is logged
 * and AwardAmount stays 0.
 */
using System.Linq;
using Common.Debug;
using GameClient.Managers;
using GameClient.Network;
namespace GameClient.UI.MainMenu.Models
{
    public sealed class AdsPanelModel
    {
        private int awardAmount;

        public AdsPanelModel()
        {
            FillAwardAmount();
        }

        public int AwardAmount
        {
            get { return awardAmount; }
        }

        private void FillAwardAmount()
        {
            // LINQ First throws if nothing matches, so constructing this model needs an ad_reward
            // bundle with hard currency content.
            var bundleId = LobbyNet.instance.Items.bundle.First(b => b.name == "ad_reward");
            var bundleIdForQuery = bundleId;//always the same inside closure(lambda).
            var bcId =LobbyNet.instance.Items.bundleContent.First(bc => bc.bundle == bundleIdForQuery && bc.item == ItemsManager.Instance.HardCurrencyId);
            var bundleContent = new Common.BundleContent();
            if (!LobbyNet.instance.Items.bundleContent.TryGetCopy(bcId, ref bundleContent))
            {
                ClientMonitor.logger.Warning(LogTag.UI, "Can't find bundleContent with id " + bcId, 0);
                return;
            }
            awardAmount = bundleContent.amount;
            ClientMonitor.logger.Log(LogTag.UI, "AwardAmount = " + awardAmount, 0);
        }
    }
}
