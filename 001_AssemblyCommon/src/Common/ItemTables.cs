/*
 * Declares the item-side data set, with one ES.Table field for each kind of item record. These
 * cover items, bundles and their contents, prices, store products, categories, clothes, weapons
 * and their modifiers, leagues, achievements, rewards and subscription status. It has no logic of
 * its own: behaviour comes from the ES.TableSet base, and ColumnPatcher keeps one instance in its
 * items field.
 */
namespace Common 
{
    /// <summary>
    /// Passes itself as the TableSet type argument, so the static members of
    /// TableSet&lt;ItemTables&gt; that Initer.Init sets up are separate from those of any other
    /// table set.
    /// </summary>
    public class ItemTables : ES.TableSet<ItemTables>
    {
        /// <summary>
        /// Every table is a public field typed by its row class, so adding a kind of item data
        /// means adding a field of the same form here.
        /// </summary>
        public ES.Table<Item> item;
        public ES.Table<DisplayName> displayNameRU;
        public ES.Table<Bundle> bundle;
        public ES.Table<BundleContent> bundleContent;
        public ES.Table<BundleRatingContent> bundleRatingContent;
        public ES.Table<BundleUnit> bundleUnit;
        public ES.Table<BundleUnitContent> bundleUnitContent;
        public ES.Table<BundleItemPool> bundleItemPool;
        public ES.Table<BundleItemLevelPool> bundleItemLevelPool;
        public ES.Table<BundleGuaranteedItemLevel> bundleGuaranteedItemLevel;
        public ES.Table<BundleItemPoolAmount> bundleItemPoolAmount;
        public ES.Table<BundleUpgrade> bundleUpgrade;
        public ES.Table<BundleRequirement> bundleRequirement;
        public ES.Table<BundleRequirementUpgrade> bundleRequirementUpgrade;
        public ES.Table<EquipRequirement> equipRequirement;
        public ES.Table<Price> price;
        public ES.Table<PriceContent> priceContent;
        public ES.Table<ProductVk> productVk;
        public ES.Table<ProductGoogle> productGoogle;
        public ES.Table<Category> category;
        public ES.Table<CategoryMembership> categoryMembership;
        public ES.Table<BundleCategory> bundleCategory;
        public ES.Table<BundleCategoryMembership> bundleCategoryMembership;
        public ES.Table<Clothes> clothes;
        public ES.Table<ClothesDisplayStats> clothesDisplayStats;
        public ES.Table<Upgrade> upgrade;
        public ES.Table<Mine> mine;
        public ES.Table<Beacon> beacon;
        public ES.Table<Grenade> grenade;
        public ES.Table<Extract> extract;
        public ES.Table<Extractor> extractor;
        public ES.Table<Weapon> weapon;
        public ES.Table<WeaponDisplayStats> weaponDisplayStats;
        public ES.Table<WeaponModifier> weaponModifier;
        public ES.Table<WeaponModifierFit> weaponModifierFit;
        public ES.Table<DefaultItemSet> defaultItemSet;
        public ES.Table<League> league;
        public ES.Table<LeagueAward> leagueAward;
        public ES.Table<Achievement> achievement;
        public ES.Table<AchievementAward> achievementAward;
        public ES.Table<RepairItem> repairItem;
        public ES.Table<KillReward> killReward;
        public ES.Table<SubscriptionStatus> subscriptionStatus;
        public ES.Table<SubscriptionStatusAwardMultiplier> subscriptionStatusAwardMultiplier;
        public ES.Table<BundleAward> bundleAward;
        public ES.Table<BundleSubscriptionStatusContent> bundleSubscriptionStatusContent;
    }
}
