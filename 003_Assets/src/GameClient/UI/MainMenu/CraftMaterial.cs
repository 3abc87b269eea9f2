/*
 * Models a crafting material and lazily finds its neighbours in the upgrade chain from
 * ItemsManager bundle and price tables. The nested Cost struct resolves its purchase price once,
 * at construction. The worse relative is the material of which two units, plus soft currency, buy
 * one of this. Finding it also builds craftRecipe, so the first read of either CraftRecipe or
 * WorseRelative runs FindWorseRelative. BetterRelative searches the other way: a bundle priced in
 * soft currency plus this material whose single content item is a material. Each search runs at
 * most once per instance, guarded by its flag.
 */
using System;
using GameClient.Resources;
using Common;
using GameClient.Network;

namespace GameClient.UI.MainMenu
{
    public class CraftMaterial : BaseItemInfo, IComparable<CraftMaterial>
    {
        /// <summary>
        /// Set once the matching search has run, so a relative that stayed null is not searched for
        /// again.
        /// </summary>
        bool wasBetterRelativeSearched;
        bool wasWorseRelativeSearched;

        CraftMaterial betterRelative;
        CraftMaterial worseRelative;
        Recipe craftRecipe;


        /// <summary>
        /// Recomputes Price from the id rather than taking the source's value; relatives and recipe
        /// start unsearched for the new instance.
        /// </summary>
        public CraftMaterial(CraftMaterial material) : base(material)
        {
            Price = new Cost(material.Id);
        }

        public CraftMaterial(ulong id, string name) : base(id, name, EquipmentSlot.None, ResourceType.Material, ItemCategory.CraftMaterial)
        {
            Price = new Cost(id);
        }

        public Cost Price { get; private set; }


        /// <summary>
        /// Returns the recipe built by FindWorseRelative. It stays null when no worse relative was
        /// found, and then every read writes a log line.
        /// </summary>
        public Recipe CraftRecipe
        {
            get
            {
                if (!wasWorseRelativeSearched)
                {
                    FindWorseRelative();
                }

                if (worseRelative == null)
                {
                    ClientMonitor.logger.Log(Common.Debug.LogTag.Game, "There isn't found worseRelative item for material and there isn't way to craft this item: " + Name);
                }

                return craftRecipe;
            }
        }

        public CraftMaterial WorseRelative
        {
            get
            {
                if (!wasWorseRelativeSearched)
                {
                    FindWorseRelative();
                }

                if (worseRelative == null)
                    ClientMonitor.logger.Log(Common.Debug.LogTag.Game, "There isn't found worseRelative item for material " + Name);
                return worseRelative;
            }
        }

        public CraftMaterial BetterRelative
        {
            get
            {
                if (!wasBetterRelativeSearched)
                {
                    // The flag is set before searching, so a search that finds nothing is not
                    // repeated on later reads.
                    wasBetterRelativeSearched = true;
                    var bundlesWithMy = ItemsManager.Instance.GetBundlesWithItemInPrice(Id);

                    foreach (var bundleId in bundlesWithMy)
                    {
                        var price = ItemsManager.Instance.GetPriceContentByBundleId(bundleId);

                        // Only a two-part price counts: soft currency plus this material, in
                        // either order. The bundle's single content item must have category
                        // material to become the better relative. The first such bundle wins
                        // because of the break.
                        if (price.Count == 2)
                        {
                            if ((price[0].currency == ItemsManager.Instance.SoftCurrencyId && price[1].currency == Id) || (price[1].currency == ItemsManager.Instance.SoftCurrencyId && price[0].currency == Id))
                            {
                                var bundleContent = ItemsManager.Instance.GetBundleContentByBundleId(bundleId);
                                if (bundleContent.Count == 1)
                                {
                                    var category = ItemsManager.Instance.GetCategoryByItemId(bundleContent[0].item);
                                    if (category == "material")
                                    {
                                        betterRelative = ItemsManager.Instance.SearchItemInCollection<CraftMaterial>(bundleContent[0].item, ItemsManager.Instance.CraftMaterials);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                if (betterRelative == null)
                    ClientMonitor.logger.Log(Common.Debug.LogTag.Game, "There isn't found betterRelative item for material " + Name);
                return betterRelative;
            }
        }

        public int CompareTo(CraftMaterial itemInfo)
        {
            return Id.CompareTo(itemInfo.Id);
        }

        /// <summary>
        /// Scans the bundles that contain this material and considers only those granting exactly
        /// one unit with a two-part price.
        /// </summary>
        private void FindWorseRelative()
        {
            wasWorseRelativeSearched = true;

            var bundles = ItemsManager.Instance.GetBundleContentByItemId(Id);

            foreach (var bundle in bundles)
            {
                if (bundle.amount == 1)
                {
                    var price = ItemsManager.Instance.GetPriceContentByBundleId(bundle.bundle);

                    if (price.Count == 2)
                    {
                        string category = "";

                        // Soft currency first and exactly two units of another item second, e.g.
                        // rows [soft 50, X ×2]: two X plus 50 soft make one of this, and 50
                        // becomes the recipe's cost. A non-material X skips to the next bundle.
                        if (price[0].currency == ItemsManager.Instance.SoftCurrencyId && price[1].amount == 2)
                        {
                            category = ItemsManager.Instance.GetCategoryByItemId(price[1].currency);
                            if (category != "material")
                            {
                                continue;
                            }
                            worseRelative = ItemsManager.Instance.SearchItemInCollection<CraftMaterial>(price[1].currency, ItemsManager.Instance.CraftMaterials);

                            CreateCraftMaterial(worseRelative, price[0].price, price[0].amount);
                            break;
                        }
                        else if (price[1].currency == ItemsManager.Instance.SoftCurrencyId && price[0].amount == 2)
                        {
                            category = ItemsManager.Instance.GetCategoryByItemId(price[0].currency);

                            if (category == "material")
                            {
                                worseRelative = ItemsManager.Instance.SearchItemInCollection<CraftMaterial>(price[0].currency, ItemsManager.Instance.CraftMaterials);

                                CreateCraftMaterial(worseRelative, price[0].price, price[1].amount);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a recipe whose only ingredient entry is the worse material with amount 0. The
        /// cost goes in the position where ChestItemInfo passes its soft cost, with 0 where it
        /// passes the hard cost.
        /// </summary>
        private void CreateCraftMaterial(CraftMaterial worseMaterial, ulong priceId, int cost)
        {
            var recipe = new MaterialAmount[1] { new MaterialAmount(worseMaterial, 0) };

            craftRecipe = new Recipe(recipe, 0, priceId, 0, cost);
        }

        /// <summary>
        /// Purchase price of a material, taken from the first one-unit bundle of the item whose
        /// price rows are all hard or soft currency. Equality compares only PriceId.
        /// </summary>
        public struct Cost : IEquatable<Cost>
        {
            public Cost(ulong itemId) : this()
            {

                // These zeros remain when no bundle qualifies, e.g. for a material sold only for
                // other materials.
                HardCurrency = 0;
                SoftCurrency = 0;
                PriceId = 0;
                var bundleContents = ItemsManager.Instance.GetBundleContentByItemId(itemId);

                foreach (var bundleContent in bundleContents)
                {
                    if (bundleContent.amount == 1)
                    {
                        bool result = true;
                        int hardCost = 0;
                        int softCost = 0;
                        var price = ItemsManager.Instance.GetPriceContentByBundleId(bundleContent.bundle);

                        if (price != null && (price.Count > 0))
                        {
                            // Any row in a third currency disqualifies the bundle, and so does a
                            // null or empty price list. Within one bundle, a repeated currency
                            // keeps its last amount.
                            foreach (var pricePart in price)
                            {
                                if (pricePart.currency == ItemsManager.Instance.SoftCurrencyId)
                                {
                                    softCost = pricePart.amount;
                                }
                                else if (pricePart.currency == ItemsManager.Instance.HardCurrencyId)
                                {
                                    hardCost = pricePart.amount;
                                }
                                else
                                {
                                    result = false;
                                }
                            }
                        }
                        else
                        {
                            result = false;
                        }

                        if (result)
                        {
                            HardCurrency = hardCost;
                            SoftCurrency = softCost;
                            // PriceId comes from the first price row in LobbyNet's item tables
                            // whose bundle matches. The loop then stops, so earlier qualifying
                            // bundles take precedence.
                            PriceId = LobbyNet.instance.Items.price.First(priceRow => priceRow.bundle == bundleContent.bundle);
                            break;
                        }
                    }
                }
            }

            public int HardCurrency { get; private set; }
            public int SoftCurrency { get; private set; }
            public ulong PriceId { get; private set; }

            public bool Equals(CraftMaterial.Cost other)
            {
                return PriceId == other.PriceId;
            }
        }
    }
}
