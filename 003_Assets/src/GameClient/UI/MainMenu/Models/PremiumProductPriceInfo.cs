/*
 * Price record for a premium product, with a duration, a hard currency cost and price ids for hard
 * and alternative currency. Setting BundleName also sets ProductName from localization under the
 * bundle name plus _description, so ProductName is null until BundleName is set.
 */
using ES;

namespace GameClient.UI.MainMenu.Models
{
    public class PremiumProductPriceInfo
    {
        private string bundleNameVal;
        public string BundleName
        {
            get { return bundleNameVal; }
            set
            {
                bundleNameVal = value;
                ProductName = LocalizationManager.instance.GetLocalizedValue(value + "_description");
            }
        }

        public string ProductName
        {
            get; private set;
        }

        public System.TimeSpan Duration
        {
            get; set;
        }

        public int HardCurrencyCost
        {
            get; set;
        }

        public ulong AlternativeCurrencyId
        {
            get;
            set;
        }

        public ulong HardCurrencyPriceId
        {
            get; set;
        }

        public ulong AlternativeCurrencyPriceId
        {
            get; set;
        }       
    }
}
