/*
 * Price record for a bank currency product: amount, cost, product bundle id, bundle name and
 * localized currency name, all set once by the full constructor. ProductName comes from
 * localization under BankProductDescription plus the bundle id, so id 12 reads the key
 * BankProductDescription12. The parameterless constructor leaves every property at its default.
 */
using ES;

namespace GameClient.UI.MainMenu.Models
{
    public class CurrencyProductPriceInfo
    {
        public CurrencyProductPriceInfo()
        {
        }

        public CurrencyProductPriceInfo(int amount, decimal cost, ulong productBundleId, string bundleName, string localizedCurrencyName)
        {
            Amount = amount;
            Cost = cost;
            ProductId = productBundleId;
            ProductName = LocalizationManager.instance.GetLocalizedValue("BankProductDescription" + productBundleId);
            BundleName = bundleName;
            LocalizedCurrencyName = localizedCurrencyName;
        }

        public string LocalizedCurrencyName
        {
            get; private set;
        }

        public string BundleName
        {
            get; private set;
        }

        public string ProductName
        {
            get; private set;
        }

        public int Amount
        {
            get; private set;
        }

        public decimal Cost
        {
            get; private set;
        }

        public ulong ProductId
        {
            get; private set;
        }
    }
}
