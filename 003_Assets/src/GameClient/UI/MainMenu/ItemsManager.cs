/*
 * Builds and caches the lobby's item catalogue from the item tables held by LobbyNet, and answers
 * lookups over it for the main menu. Awake prepares the joined queries once and wraps them in
 * delegates; Reload then runs them in a fixed order: special item ids first, then the item lists,
 * then leagues. Equipment gets its stats, its craft and upgrade recipes or its lease prices,
 * categorised items become materials or extractors, and "chest_pack" bundles become chests. The
 * lists are sorted afterwards so SearchItemInCollection can binary-search them by id.
 */
using ES;
using Common;
using Common.Debug;
using GameClient.Managers;
using GameClient.Network;
using GameClient.Resources;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameClient.UI.MainMenu
{
    /// <summary>
    /// Scene singleton that turns the raw item, bundle and price tables into menu-ready lists and
    /// recipes.
    /// </summary>
    public class ItemsManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to wake; a later instance leaves it unchanged but still builds
        /// its own delegates.
        /// </summary>
        public static ItemsManager Instance;
        private const uint MaxPointsForItemsInChest = 100;
        private const string itemsRarityTexturepackPath = "Sprites/UI/main_menu/rarityIcons";

        /// <summary>
        /// Delegates built in Awake; each one captures the query objects prepared there, so none of
        /// them can run before Awake.
        /// </summary>
        private Action fillItemNames;
        private Action fillAllItems;
        private Func<ulong, Recipe> getCraftRecipeById;
        private Func<ulong, LeaseRecipe[]> getLeaseRecipes;
        private Func<ulong, string> getCategoryByIdQuery;
        private Func<ulong, List<PriceContent>> getPriceContentByBundleIdQuery;
        private Func<ulong, List<ulong>> getBundlesByCurrencyIdQuery;
        private Func<ulong, List<RandomItemPossession>> getBundleUnitContentByBundleQuery;

        /// <summary>
        /// Bit mask of every clothing slot; a slot mask that shares any bit with it is classed as
        /// armour when chest contents are listed.
        /// </summary>
        [HideInInspector]
        public readonly EquipmentSlot clothesSlots = EquipmentSlot.BodyGear | EquipmentSlot.Helmet | EquipmentSlot.Pants;
        [HideInInspector]
        public readonly EquipmentSlot weaponSlots = EquipmentSlot.PrimaryWeapon | EquipmentSlot.SecondaryWeapon;

        /// <summary>
        /// Null until the first Reload; after that the same list is cleared and refilled, and it is
        /// sorted so it can be binary-searched.
        /// </summary>
        public List<EquipItemInfo> EquipItems { get; private set; }
        public List<CraftMaterial> CraftMaterials { get; private set; }
        public List<ChestItemInfo> ChestItems { get; private set; }
        public List<ExtractorInfo> ExtractorsInfo { get; private set; }
        /// <summary>
        /// The special ids below stay 0 until fillItemNames finds a member of the matching
        /// category, and they keep their old value if a later reload finds none.
        /// </summary>
        public ulong UpgradePointsId { get; private set; }
        public ulong HardCurrencyId { get; private set; }
        public ulong SoftCurrencyId { get; private set; }
        public ulong ArsenalGroupId { get; private set; }
        public ulong ExperienceId { get; private set; }
        public ulong LevelId { get; private set; }
        public Dictionary<ulong, League> LeaguesInfo { get; private set; }
        public Dictionary<ItemRarity, Sprite> ItemRaritySprites { get; private set; }

        public static bool isInited = false;
        
        /// <summary>
        /// Every query here reads LobbyNet.instance, so that object and its query executor must
        /// already exist when this component wakes.
        /// </summary>
        private void Awake()
        {
            if (Instance == null)
                Instance = this;

            // Joins each price line to its currency item and to the price it belongs to; the
            // delegates below reuse this one prepared query.
            var priceContentQuery = new Query()
                .Join<ItemTables>()
                    .Components<PriceContent>(ts => ts.priceContent)
                .Join<ItemTables>(ts => ts.priceContent, c => c.currency)
                    .Components<Item>(ts => ts.item)
                .JoinTo1<ItemTables>(ts => ts.priceContent, c => c.price)
                .Components<Price>(ts => ts.price)
                .Prepare(LobbyNet.instance.queryExecutor);

            var categoryMembershipQuery = new Query()
                .Join<ItemTables>()
                .Components<CategoryMembership>(ts => ts.categoryMembership)
                .Join<ItemTables>(ts => ts.categoryMembership, c => c.category)
                .Components<Category>(ts => ts.category)
                .Prepare(LobbyNet.instance.queryExecutor);

            #region Inline methods for GetCategoryByIdQuery
            // Scans every membership row rather than stopping at the first match, so an item in
            // several categories gets the name of the last matching row, and an item with none
            // gets null.
            getCategoryByIdQuery = itemId => {
                string result = null;
                categoryMembershipQuery.Exec(
                    LobbyNet.instance.Items, LobbyNet.instance.Items,
                    (ulong categoryMembershipId, ref CategoryMembership categoryMembership,
                    ulong categoryId, ref Category category) => {
                        if (categoryMembership.item == itemId)
                            result = category.name;
                    }
                    );
                return result;
            };
            #endregion

            #region Inline methods for GetPriceContentByBundleIdQuery
            // Collects every price line whose price belongs to bundleId; an unpriced bundle yields
            // an empty list.
            getPriceContentByBundleIdQuery = bundleId =>
            {
                var result = new List<PriceContent>();
                priceContentQuery.Exec(
                    LobbyNet.instance.Items, LobbyNet.instance.Items, LobbyNet.instance.Items,
                    (ulong priceContentId, ref PriceContent priceContent,
                    ulong currencyId, ref Item currency,
                    ulong priceId, ref Price price) =>
                    {
                        if (price.bundle == bundleId)
                            result.Add(priceContent);

                    }
                    );
                return result;
            };
            #endregion

            #region Inline methods for GetBundlesByCurrencyIdQuery
            // Reverse lookup: the id of every bundle that has curId as a currency in its price. A
            // bundle appears once for each matching price line.
            getBundlesByCurrencyIdQuery = curId =>
            {
                var result = new List<ulong>();
                priceContentQuery.Exec(
                    LobbyNet.instance.Items, LobbyNet.instance.Items, LobbyNet.instance.Items,
                    (ulong priceContentId, ref PriceContent priceContent,
                    ulong currencyId, ref Item currency,
                    ulong priceId, ref Price price) =>
                    {
                        if (priceContent.currency == curId)
                            result.Add(price.bundle);

                    }
                    );

                return result;
            };
            #endregion

            // Joins bundle category memberships to their category and to the bundle, so
            // fillAllItems can pick out chest bundles by category name.
            var fillBundleItemsQuery = new Query()
                .Join<ItemTables>()
                .Components<BundleCategoryMembership>(ts => ts.bundleCategoryMembership)
                .Join<ItemTables>(ts => ts.bundleCategoryMembership, c => c.category)
                .Components<BundleCategory>(ts => ts.bundleCategory)
                .JoinTo1<ItemTables>(ts => ts.bundleCategoryMembership, c => c.bundle)
                .Components<Bundle>(ts => ts.bundle)
                .Prepare(LobbyNet.instance.queryExecutor);

            #region Inline methods for GetCraftRecipeById
            // Builds the craft recipe for an item from the bundle that grants it, excluding
            // bundles that are upgrades of the item. The price of that bundle is split into hard
            // currency, soft currency and material amounts, and the arsenal level comes from the
            // bundle's requirements.
            getCraftRecipeById = id => {
                int hardCurrency = 0;
                int softCurrency = 0;
                ulong craftRecipePriceId = 0;
                ulong craftRecipeBundleId = 0;

                #region Search recipe by bundleUpgrade item id
                // Bundles listed in bundleUpgrade for this item also contain it, so they are
                // excluded to keep an upgrade price from being read as the craft price.
                List<ulong> bundlesIdToSkip = new List<ulong>();
                List<MaterialAmount> materialRequirements = new List<MaterialAmount>();
                var upgradeDatas = LobbyNet.instance.Items.bundleUpgrade.data;
                var upgradeCount = LobbyNet.instance.Items.bundleUpgrade.Count;
                for (int i = 0; i < upgradeCount; ++i)
                {
                    if (upgradeDatas[i].item == id)
                        bundlesIdToSkip.Add(upgradeDatas[i].bundle);
                }
                #endregion

                #region Search recipe by bundleContent item id with bundleUpgrade bundles skipping
                var contentDatas = LobbyNet.instance.Items.bundleContent.data;
                var contentCount = LobbyNet.instance.Items.bundleContent.Count;
                for (int i = 0; i < contentCount; ++i)
                {
                    // The first matching content row wins. If none matches, craftRecipeBundleId
                    // stays 0, and the steps below then only pick up price rows and requirements
                    // whose bundle is 0.
                    if (contentDatas[i].item == id && !bundlesIdToSkip.Contains(contentDatas[i].bundle))
                    {
                        // A nonzero lease duration marks a rental bundle, and rental items have no
                        // craft recipe, so a default Recipe is returned.
                        if (contentDatas[i].leaseDuration != 0)
                        {
                            ClientMonitor.logger.Warning(LogTag.UI, string.Format("Returned default Recipe, because of try to search craft recipe for lease item {0}", id));
                            return default(Recipe);
                        }
                        craftRecipeBundleId = contentDatas[i].bundle;
                        break;
                    }
                }
                #endregion

                #region Inline methods for GetCraftRecipeById -> PriceContentByBundleIdQuery
                priceContentQuery.Exec(
                    LobbyNet.instance.Items, LobbyNet.instance.Items, LobbyNet.instance.Items,
                    (ulong priceContentId, ref PriceContent priceContent,
                    ulong materialId, ref Item material,
                    ulong priceId, ref Price price) =>
                    {
                        // Every price line of the bundle is read. Hard and soft currency keep the
                        // last amount seen, and any other currency item counts as a crafting
                        // material, for example 5 of an ore item.
                        if (craftRecipeBundleId == price.bundle)
                        {
                            craftRecipePriceId = priceId;
                            // Relies on fillItemNames having set HardCurrencyId and
                            // SoftCurrencyId; while they are still 0 they are compared as 0.
                            if (materialId == HardCurrencyId)
                                hardCurrency = priceContent.amount;
                            else if (materialId == SoftCurrencyId)
                                softCurrency = priceContent.amount;
                            else
                                materialRequirements.Add(new MaterialAmount(new CraftMaterial(materialId, material.name), (int)priceContent.amount));
                        }
                    }
                    );
                #endregion

                #region Get Arsenal level by bundleRequirement item
                var reqs = GetBundleRequirementsByBundle(craftRecipeBundleId);
                int levelRequirement = 0;
                foreach (var r in reqs)
                {
                    // The level requirement is the amount of the arsenal-group requirement, cast
                    // through ushort; when several match, the last one wins, and when none matches
                    // it stays 0.
                    if (r.item == ArsenalGroupId)
                        levelRequirement = (ushort)r.amount;
                }
                #endregion

                return new Recipe(materialRequirements.ToArray(), levelRequirement, craftRecipePriceId, hardCurrency, softCurrency);
            };
            #endregion

            #region Inline methods for GetLeaseRecipes
            // Lists the rental options for an item: one LeaseRecipe for each hard-currency price
            // line of each bundle that leases the item, holding the amount, the lease duration and
            // the price id.
            getLeaseRecipes = itemId => {
                List<LeaseRecipe> result = new List<LeaseRecipe>();
                var bundleContentData = LobbyNet.instance.Items.bundleContent.data;
                int count = LobbyNet.instance.Items.bundleContent.Count;
                for (int i = 0; i < count; ++i)
                {
                    if (bundleContentData[i].item == itemId && bundleContentData[i].leaseDuration != 0)
                    {
                        // Runs synchronously inside the loop, so the captured i still points at
                        // the current bundle content row when the callback reads it.
                        priceContentQuery.Exec(
                        LobbyNet.instance.Items, LobbyNet.instance.Items, LobbyNet.instance.Items,
                        (ulong priceContentId, ref PriceContent priceContent,
                        ulong itId, ref Item item,
                        ulong priceId, ref Price price) =>
                        {
                            if (price.bundle == bundleContentData[i].bundle)
                            {
                                // Price lines in another currency are logged and skipped, so a
                                // lease bundle priced only in soft currency adds no recipe.
                                if (priceContent.currency != HardCurrencyId)
                                {
                                    ClientMonitor.logger.Warning(LogTag.UI, String.Concat("Lease item can be bought for hard currency only, itemId = ", itemId, "price = ", priceId));
                                    return;
                                }
                                result.Add(new LeaseRecipe(priceContent.amount, bundleContentData[i].leaseDuration, priceId));
                            }
                        }
                        );
                    }
                }
                // Pairwise check: two recipes with the same price id mean one lease price had more
                // than one line; it is only logged, and both recipes are kept.
                for (int i = 0; i < result.Count - 1; i++)
                {
                    for (int k = i + 1; k < result.Count; ++k)
                    {
                        var temp = result[i];
                        if (temp.PriceId == result[k].PriceId)
                            ClientMonitor.logger.Warning(LogTag.UI, "There must be hardCurrency item in lease bundle only. priceId = " + result[i].PriceId);
                    }
                }
                return result.ToArray();
            };
            #endregion

            #region Inline methods for FillAllItems
            // Rebuilds the item lists from the item table. Each item with a category row is filed
            // as a material or an extractor, or is dropped for any other category. Each item
            // without a category but with a slot mask becomes equipment. Chest bundles are then
            // added and the lists are sorted.
            fillAllItems = () => {
                // The first call creates the lists and later calls clear them, so references
                // handed out earlier see the refilled contents rather than stale copies.
                if (EquipItems == null)
                {
                    ExtractorsInfo = new List<ExtractorInfo>();
                    CraftMaterials = new List<CraftMaterial>();
                    EquipItems = new List<EquipItemInfo>();
                    ChestItems = new List<ChestItemInfo>();
                }
                else
                {
                    CraftMaterials.Clear();
                    ExtractorsInfo.Clear();
                    EquipItems.Clear();
                    ChestItems.Clear();
                }

                // data, ids and Count are parallel: index i gives the item row, its id and its
                // position, and only the first Count entries are used.
                var data = LobbyNet.instance.Items.item.data;
                ulong[] itemsIds = LobbyNet.instance.Items.item.ids;
                int count = LobbyNet.instance.Items.item.Count;
                for (int i = 0; i < count; ++i)
                {
                    var itemName = data[i].name;

                    bool isAdded = false;

                    // Check category
                    if (!isAdded)
                    {
                        // For each item this runs a full scan of the membership table, so the work
                        // grows with items times memberships.
                        categoryMembershipQuery.Exec(LobbyNet.instance.Items, LobbyNet.instance.Items,
                        (ulong categoryMembershipId, ref CategoryMembership categoryMembership,
                                ulong categoryId, ref Category category) => {
                                    if (itemsIds[i] == categoryMembership.item)
                                    {
                                        switch (category.name)
                                        {
                                            case "material":
                                                CraftMaterials.Add(new CraftMaterial(itemsIds[i], itemName));
                                                break;

                                            // Only items with a row in the extractor table are
                                            // added, using that row's slot; extractor-category
                                            // items without such a row are left out of every list.
                                            case "extractor":
                                                var id = categoryMembership.item;
                                                var extractorDatas = LobbyNet.instance.Items.extractor.data;
                                                var extractorIds = LobbyNet.instance.Items.extractor.ids;
                                                var extractorCount = LobbyNet.instance.Items.extractor.Count;
                                                for (int k = 0; k < extractorCount; ++k)
                                                {
                                                    if (id == extractorIds[k])
                                                    {
                                                        ExtractorsInfo.Add(new ExtractorInfo(extractorIds[k], extractorDatas[k].slot));
                                                        break;
                                                    }
                                                }
                                                break;

                                            default:
                                                break;
                                        }

                                        // Item has a category, so it isn't treated as equipment
                                        isAdded = true;
                                    }
                                });
                    }

                    //Сheck equipment slot
                    if (!isAdded && data[i].slotMask != EquipmentSlot.None)
                    {
                        // Equip requirement is the level needed to equip the item; it falls back
                        // to 1 when no requirement is found.
                        var equipRequirement = GetEquipRequirementByItemId(itemsIds[i]);
                        var equipInfo = new EquipItemInfo(itemsIds[i], data[i].name, data[i].slotMask, equipRequirement);

                        #region setting stats for equipInfo
                        // Armour has one stat set, stored at level 1; a missing display-stats row
                        // leaves an empty stat set and logs the item name.
                        if (equipInfo.ItemCategory == ItemCategory.Armor)
                        {
                            Common.ClothesDisplayStats clothesDisplayStats = new Common.ClothesDisplayStats();
                            bool ok = LobbyNet.instance.Items.clothesDisplayStats.TryGetCopy(equipInfo.Id, ref clothesDisplayStats);
                            if (ok)
                                equipInfo.Stats[1] = new EquipItemStats(clothesDisplayStats.characteristic1,
                                                                                            clothesDisplayStats.characteristic2,
                                                                                            clothesDisplayStats.characteristic3,
                                                                                            clothesDisplayStats.characteristic4,
                                                                                            clothesDisplayStats.characteristic5,
                                                                                            clothesDisplayStats.characteristic6);
                            else
                            {
                                equipInfo.Stats[1] = new EquipItemStats();
                                ClientMonitor.logger.Warning(LogTag.UI, "Can't find display stats for " + data[i].name);
                            }
                        }
                        else
                        {
                            // Weapon stats are stored per level. Level 1 is taken as given, and
                            // each higher level is the previous level's stats combined with its
                            // own row by Add, so level k needs level k-1 filled first. For rows at
                            // levels 1, 2 and 3, Stats[2] = Stats[1].Add(row2) and Stats[3] =
                            // Stats[2].Add(row3).
                            var weaponStats = GetWeaponStatsById(itemsIds[i]);
                            foreach (var stat in weaponStats)
                            {
                                if (stat.Key == 1)
                                    equipInfo.Stats[1] = weaponStats[1];
                                else
                                    equipInfo.Stats[stat.Key] = equipInfo.Stats[stat.Key - 1].Add(stat.Value);
                            }
                        }
                        #endregion

                        #region setting rent and craft recipes for equipInfo
                        // Needs HardCurrencyId, so fillItemNames must have run first, as Reload
                        // arranges.
                        var leaseRecipes = getLeaseRecipes(itemsIds[i]);

                        //Add rentable item to EquipInfo collection, if this item has lease bundles
                        if (leaseRecipes.Length == 0)
                        {
                            equipInfo.CraftRecipe = getCraftRecipeById(itemsIds[i]);
                            equipInfo.UpgradeRecipes = GetUpgradeRecipes(itemsIds[i]);
                            EquipItems.Add(equipInfo);
                        }
                        else
                        {
                            LeaseEquipItemInfo leaseEquipInfo = new LeaseEquipItemInfo(equipInfo, leaseRecipes);
                            EquipItems.Add(leaseEquipInfo);
                        }
                        #endregion
                    }

                }
                
                fillBundleItemsQuery.Exec(LobbyNet.instance.Items, LobbyNet.instance.Items, LobbyNet.instance.Items,
                    (ulong bundleCategoryMembershipId, ref BundleCategoryMembership bundleCategoryMembership,
                        ulong bundleCategoryId, ref BundleCategory bundleCategory,
                        ulong bundleId, ref Bundle bundle) =>
                    {
                        // Chests are bundles, not items: any bundle in the "chest_pack" bundle
                        // category becomes a ChestItemInfo keyed by the bundle id.
                        if (bundleCategory.name == "chest_pack")
                        {
                            ChestItems.Add(new ChestItemInfo(bundleId, bundle.name));
                        }
                    }
                    );

                // The sorted order is what SearchItemInCollection relies on when it
                // binary-searches these lists by Id.
                EquipItems.Sort();
                ChestItems.Sort();
                CraftMaterials.Sort();
                foreach (var item in ExtractorsInfo)
                {
                    // print is MonoBehaviour's console log; it writes one line per extractor on
                    // every reload.
                    print(string.Format("Id = {0}, Slot = {1}", item.id, item.slot));
                }
            };
            #endregion

            // Joins bundle unit contents to their bundle unit, whose bundle field ties a chest
            // bundle to its random units.
            var bundleUnitContentQuery = new Query()
                .Join<ItemTables>()
                .Components<BundleUnitContent>(ts => ts.bundleUnitContent)
                .Join<ItemTables>(ts => ts.bundleUnitContent, c => c.bundleUnit)
                .Components<BundleUnit>(ts => ts.bundleUnit)
                .Prepare(LobbyNet.instance.queryExecutor);

            #region Inline methods for GetBundleUnitContentByBundleQuery
            // Expands a chest bundle into the possible items and amount ranges it can yield. For
            // each unit of the chest, every item in the unit content's bundle gets a category and
            // resource type, and a minimum and maximum amount scaled from the unit's minimumCount
            // and the content's value.
            getBundleUnitContentByBundleQuery = (bundleId) =>
            {
                var randomItemsPossession = new List<RandomItemPossession>();
                bundleUnitContentQuery.Exec(LobbyNet.instance.Items, LobbyNet.instance.Items,
                    (ulong bundleUnitContentId, ref BundleUnitContent bundleUnitContent, ulong bundleUnitId, ref BundleUnit bundleUnit) =>
                    {
                        if (bundleId == bundleUnit.bundle)
                        {
                            var bundleContents = GetBundleContentByBundleId(bundleUnitContent.bundle);
                            var minItemIdToCount = new Dictionary<BaseItemInfo, long>();
                            var maxItemIdToCount = new Dictionary<BaseItemInfo, long>();
                            for (int i = 0; i < bundleContents.Count; ++i)
                            {
                                // diff is how far minimumCount is below 100; it is clamped to 0
                                // before use, so a minimumCount over 100 gives a maximum equal to
                                // the minimum.
                                int diff = 100 - bundleUnit.minimumCount;
                                var category = GetCategoryByItemId(bundleContents[i].item);
                                var itemCategoty = ItemCategory.PrimaryWeapon;
                                var resourceType = ResourceType.General;
                                bool specialCase = true;
                                // Category names pick materials and chests directly; any other
                                // item falls through to the slot-mask checks below, and one
                                // matching none of them keeps PrimaryWeapon with General.
                                switch (category)
                                {
                                    case "material":
                                        itemCategoty = ItemCategory.CraftMaterial;
                                        resourceType = ResourceType.Materials;
                                        break;

                                    case "chest":
                                        itemCategoty = ItemCategory.Chest;
                                        resourceType = ResourceType.Chests;
                                        break;

                                    default:
                                        specialCase = false;
                                        break;
                                }
                                var itemInfo = GetItemById(bundleContents[i].item);

                                if (!specialCase)
                                {
                                    // Weapons are matched by exact slot equality, while clothes
                                    // and consumables are matched by any shared bit.
                                    if (itemInfo.slotMask == EquipmentSlot.PrimaryWeapon)
                                    {
                                        resourceType = ResourceType.Weapon;
                                        itemCategoty = ItemCategory.PrimaryWeapon;
                                    }
                                    else if (itemInfo.slotMask == EquipmentSlot.SecondaryWeapon)
                                    {
                                        resourceType = ResourceType.Weapon;
                                        itemCategoty = ItemCategory.SecondaryWeapon;
                                    }
                                    else if ((itemInfo.slotMask & clothesSlots) != 0)
                                    {
                                        resourceType = ResourceType.Clothes;
                                        itemCategoty = ItemCategory.Armor;
                                    }
                                    else if ((itemInfo.slotMask & (EquipmentSlot.ActiveConsumable0
                                        | EquipmentSlot.ActiveConsumable1
                                        | EquipmentSlot.PassiveConsumable0
                                        | EquipmentSlot.PassiveConsumable1)) != 0)
                                    {
                                        resourceType = ResourceType.Consumables;
                                        itemCategoty = ItemCategory.Consumables;
                                    }
                                }

                                var itemInfo2 = new BaseItemInfo(bundleContents[i].item, itemInfo.name, itemInfo.slotMask, resourceType, itemCategoty);
                                if (diff < 0)
                                    diff = 0;
                                minItemIdToCount[itemInfo2] = bundleContents[i].amount * bundleUnit.minimumCount;
                                maxItemIdToCount[itemInfo2] = bundleContents[i].amount * (bundleUnit.minimumCount + diff / bundleUnitContent.value);

                                // Example: amount 2, minimumCount 3, value 10 gives diff 97, min 2
                                // * 3 = 6 and max 2 * floor(3 + 9.7) = 24.
                                uint minAmount = (uint)(bundleContents[i].amount * bundleUnit.minimumCount);
                                uint maxAmount = ((uint)bundleContents[i].amount) * ((uint)Math.Floor(bundleUnit.minimumCount + ((float)diff / bundleUnitContent.value)));

                                var temp = new RandomItemPossession(itemInfo2, minAmount, maxAmount);

                                // When an equal entry already exists, its range is narrowed: the
                                // larger minimum and the smaller maximum are kept. For example,
                                // 2..10 merged with 4..8 becomes 4..8.
                                if (randomItemsPossession.Contains(temp))
                                {
                                    if (randomItemsPossession[randomItemsPossession.IndexOf(temp)].MinAmount < minAmount)
                                        randomItemsPossession[randomItemsPossession.IndexOf(temp)].MinAmount = minAmount;

                                    if (randomItemsPossession[randomItemsPossession.IndexOf(temp)].MaxAmount > maxAmount)
                                        randomItemsPossession[randomItemsPossession.IndexOf(temp)].MaxAmount = maxAmount;
                                }
                                else
                                    randomItemsPossession.Add(new RandomItemPossession(itemInfo2, minAmount, maxAmount));
                            }
                        }
                    });
                return randomItemsPossession;
            };
            #endregion

            #region Inline methods for FillItemNames
            // Reads the special item ids from category names. If more than one item is in the same
            // special category, the last membership row scanned wins.
            fillItemNames = () =>
            {
                categoryMembershipQuery.Exec(LobbyNet.instance.Items, LobbyNet.instance.Items,
                (ulong categoryMembershipId, ref CategoryMembership categoryMembership,
                            ulong categoryId, ref Category category) =>
                            {
                                switch (category.name)
                                {
                                    case "upgrade_points":
                                        UpgradePointsId = categoryMembership.item;
                                        break;

                                    case "hard_currency":
                                        HardCurrencyId = categoryMembership.item;
                                        break;

                                    case "soft_currency":
                                        SoftCurrencyId = categoryMembership.item;
                                        break;

                                    case "arsenal_group":
                                        ArsenalGroupId = categoryMembership.item;
                                        break;

                                    case "experience":
                                        ExperienceId = categoryMembership.item;
                                        break;

                                    case "level":
                                        LevelId = categoryMembership.item;
                                        break;

                                default:
                                        break;
                                }
                            }
                );
            };
            #endregion
        }
        
        /// <summary>
        /// Order matters: the ids from fillItemNames are used by fillAllItems for currency, level
        /// and arsenal checks, and AwardManager runs last, once the lists are in place.
        /// </summary>
        public void Reload()
        {
            fillItemNames();
            fillAllItems();
            FillLeaguesInfo();
            AwardManager.Instance.GetLevelUpInfo();
        }
        
        /// <summary>
        /// Matches Slot exactly, so passing a combined mask such as weaponSlots matches only items
        /// whose Slot equals that whole mask. EquipItems is null until the first Reload.
        /// </summary>
        public List<EquipItemInfo> GetItemsBySlot(EquipmentSlot t)
        {
            List<EquipItemInfo> itemsByType = EquipItems.FindAll(w => w.Slot == t);
            return itemsByType;
        }

        /// <summary>
        /// Linear scan of the bundle content table; returns every row that grants the item,
        /// including lease and upgrade bundles.
        /// </summary>
        public List<BundleContent> GetBundleContentByItemId(ulong itemId)
        {
            var result = new List<BundleContent>();
            var data = LobbyNet.instance.Items.bundleContent.data;
            int count = LobbyNet.instance.Items.bundleContent.Count;
            for (int i = 0; i < count; ++i)
            {
                if (data[i].item == itemId)
                    result.Add(data[i]);
            }
            return result;
        }

        /// <summary>
        /// Returns each content row of the bundle in table order; an unknown bundle gives an empty
        /// list.
        /// </summary>
        public List<BundleContent> GetBundleContentByBundleId(ulong bundleId)
        {
            var result = new List<BundleContent>();
            var data = LobbyNet.instance.Items.bundleContent.data;
            int count = LobbyNet.instance.Items.bundleContent.Count;
            for (int i = 0; i < count; ++i)
            {
                if (data[i].bundle== bundleId)
                    result.Add(data[i]);
            }
            return result;
        }

        /// <summary>
        /// Returns null only when called before Awake has built the delegate; otherwise it returns
        /// a list, which may be empty.
        /// </summary>
        public List<PriceContent> GetPriceContentByBundleId(ulong bundleId)
        {
            if (getPriceContentByBundleIdQuery == null)
            {
                Debug.LogWarning("getBundlesByIdQuery == null");
                return null;
            }
            return getPriceContentByBundleIdQuery(bundleId);
        }

        public List<ulong> GetBundlesWithItemInPrice(ulong itemId)
        {
            if (getBundlesByCurrencyIdQuery == null)
            {
                Debug.LogWarning("getBundlesByCurrencyIdQuery == null");
                return null;
            }
            return getBundlesByCurrencyIdQuery(itemId);
        }

        /// <summary>
        /// A missing id is not reported: the default-constructed Item is returned, and TryGetCopy's
        /// result is ignored.
        /// </summary>
        public Item GetItemById(ulong itemId)
        {
            Item result = new Item();
            LobbyNet.instance.Items.item.TryGetCopy(itemId, ref result);
            return result;
        }

        /// <summary>
        /// Reads the level of the first upgrade row for the bundle, defaulting to 1 when the bundle
        /// is not an upgrade.
        /// </summary>
        public int GetUpgradeLevelByBundle(ulong bundle)
        {
            int level = 1;
            BundleUpgrade bundleUpgrade = new BundleUpgrade();
            if (LobbyNet.instance.Items.bundleUpgrade.TryCopyFirst(
                (BundleUpgrade bundleUp) => { return bundleUp.bundle == bundle; },
                ref bundleUpgrade))
            {
                level = bundleUpgrade.level;
            }
            return level;
        }

        /// <summary>
        /// Searches chests, then materials, then equipment, so an id present in more than one list
        /// resolves to the earliest. Every list must already be filled and sorted by Reload.
        /// </summary>
        public BaseItemInfo GetItemInfoById(ulong itemId)
        {
            BaseItemInfo result = null;
            result = SearchItemInCollection(itemId, ChestItems);
            if (result != null)
                return result;

            result = SearchItemInCollection(itemId, CraftMaterials);
            if (result != null)
                return result;

            result = SearchItemInCollection(itemId, EquipItems);
            if (result != null)
                return result;

            ClientMonitor.logger.Warning(LogTag.UI, string.Format("Item {0} wasn't found", itemId));
            return null;
        }

        /// <summary>
        /// Binary search that assumes ascending Id order. Example with ids [3, 7, 9, 12] and search
        /// 8: mid 1 (7) sets bottom to 2, mid 2 (9) sets top to 2, the loop ends, and items[2] is
        /// 9, so null is returned.
        /// </summary>
        public TItemInfo SearchItemInCollection<TItemInfo>(ulong itemId, List<TItemInfo> itemInfoCollection) where TItemInfo : BaseItemInfo
        {
            int top = itemInfoCollection.Count - 1;
            int bottom = 0;
            int mid = 0;

            // Collection is sorted by id
            if (itemInfoCollection.Count == 0)
                return null;

            // Ids outside the first-to-last range return at once, which also keeps the loop from
            // running on an id that cannot be present.
            if (itemInfoCollection[0].Id > itemId)
                return null;

            if (itemInfoCollection[itemInfoCollection.Count - 1].Id < itemId)
                return null;

            while (bottom < top)
            {
                // Written as bottom + (top - bottom) / 2 so the midpoint cannot overflow int for
                // large counts.
                mid = bottom + (top - bottom) / 2;

                if (itemId == itemInfoCollection[mid].Id)
                    return itemInfoCollection[mid];
                else if (itemId < itemInfoCollection[mid].Id)
                    top = mid;
                else
                    bottom = mid + 1;
            }

            // The loop stops once bottom reaches top, and this checks the single remaining
            // candidate, which covers the one-element list.
            if (itemInfoCollection[top].Id == itemId)
                return itemInfoCollection[top];
            else
                return null;
        }

        /// <summary>
        /// Collects every requirement row of the bundle; getCraftRecipeById reads the arsenal level
        /// from these.
        /// </summary>
        public List<BundleRequirement> GetBundleRequirementsByBundle(ulong bundleId)
        {
            var result = new List<BundleRequirement>();
            var data = LobbyNet.instance.Items.bundleRequirement.data;
            int count = LobbyNet.instance.Items.bundleRequirement.Count;
            for (int i = 0; i < count; ++i)
            {
                if (bundleId == data[i].bundle)
                    result.Add(data[i]);
            }
            return result;
        }

        public string GetCategoryByItemId(ulong itemId)
        {
            if (getCategoryByIdQuery == null)
            {
                Debug.LogWarning("getCategoryByIdQuery == null");
                return null;
            }
            return getCategoryByIdQuery(itemId);
        }

        /// <summary>
        /// Returns the item ranges for a chest bundle id as built by
        /// getBundleUnitContentByBundleQuery, or null if called before Awake.
        /// </summary>
        public List<RandomItemPossession> GetChestInsideContentByBundleId(ulong bundle)
        {
            if (getBundleUnitContentByBundleQuery == null)
            {
                Debug.LogWarning("getCategoryByIdQuery == null");
                return null;
            }
            return getBundleUnitContentByBundleQuery(bundle);
        }

        /// <summary>
        /// Only requirements on LevelId count; other requirement types on the same item are
        /// ignored, and the result defaults to 1.
        /// </summary>
        public int GetEquipRequirementByItemId(ulong itemId)
        {
            int amount = 1;
            EquipRequirement equipRequirement = new EquipRequirement();
            if (LobbyNet.instance.Items.equipRequirement.TryCopyFirst(
                (EquipRequirement requirement) => { return requirement.item == itemId && requirement.requirement == LevelId; },
                ref equipRequirement))
            {
                amount = equipRequirement.amount;
            }
            return amount;
        }

        /// <summary>
        /// Returns a default Extract when the item has no extract row, with nothing to tell the
        /// caller it was missing.
        /// </summary>
        public Extract TryGetExtractByItemId(ulong itemId)
        {
            Extract extract = new Extract();
            LobbyNet.instance.Items.extract.TryGetCopy(itemId, ref extract);
            return extract;
        }

        /// <summary>
        /// An unknown bundle id gives the name field of a default Bundle.
        /// </summary>
        public string GetBundleNameById(ulong bundleId)
        {
            Bundle bundle = new Bundle();
            LobbyNet.instance.Items.bundle.TryGetCopy(bundleId, ref bundle);
            return bundle.name;
        }

        /// <summary>
        /// Rebuilds the league map in place. Rows with id 0 are skipped, and a repeated id makes
        /// Dictionary.Add throw.
        /// </summary>
        private void FillLeaguesInfo()
        {
            if (LeaguesInfo == null)
                LeaguesInfo = new Dictionary<ulong, League>();
            else
                LeaguesInfo.Clear();

            var leagueDatas = LobbyNet.instance.Items.league.data;
            var leagueIds = LobbyNet.instance.Items.league.ids;
            var count = LobbyNet.instance.Items.league.Count;
            for (int i = 0; i < count; ++i)
            {
                if (leagueIds[i] != 0)
                    LeaguesInfo.Add(leagueIds[i], leagueDatas[i]);
            }
        }

        /// <summary>
        /// Builds one upgrade recipe per upgrade bundle of the item, keyed by the level from
        /// GetUpgradeLevelByBundle. Materials are found by their "material" category here, unlike
        /// the craft recipe, which treats every non-currency item as a material.
        /// </summary>
        private Dictionary<int, Recipe> GetUpgradeRecipes(ulong itemId)
        {
            var result = new Dictionary<int, Recipe>();

            List<BundleUpgrade> bundlesUpgrades = new List<BundleUpgrade>();
            var bundleUpgradesData = LobbyNet.instance.Items.bundleUpgrade.data;
            // Find upgrades only for itemId
            for (int i = 0; i < bundleUpgradesData.Length; ++i)
            {
                if (bundleUpgradesData[i].item == itemId)
                    bundlesUpgrades.Add(bundleUpgradesData[i]);
            }

            // Fill in upgrade recipe for each upgrade
            foreach (var bundleUpgrade in bundlesUpgrades)
            {
                int hardCurrency = 0;
                int softCurrency = 0;

                var priceContents = GetPriceContentByBundleId(bundleUpgrade.bundle);

                // Collect costs
                var materialRequirements = new List<MaterialAmount>();
                foreach (var priceContent in priceContents)
                {
                    if (GetCategoryByItemId(priceContent.currency) == "material")
                    {
                        var material = GetItemById(priceContent.currency);
                        var craftMaterial = new CraftMaterial(priceContent.currency, material.name);
                        materialRequirements.Add(new MaterialAmount(craftMaterial, (int) priceContent.amount));
                    }
                    else if (priceContent.currency == HardCurrencyId)
                        hardCurrency = priceContent.amount;
                    else if (priceContent.currency == SoftCurrencyId)
                        softCurrency = priceContent.amount;
                }

                // Recipes are keyed by upgrade level
                if (materialRequirements.Count != 0)
                {
                    var index = GetUpgradeLevelByBundle(bundleUpgrade.bundle);
                    // The price id is taken from the first price line, since every line returned
                    // for the bundle belongs to one of its prices.
                    result[index] = new Recipe(materialRequirements.ToArray(), 0, priceContents[0].price, hardCurrency, softCurrency);
                }
            }

            return result;
        }

        /// <summary>
        /// Maps level to that level's display stats for the weapon; if two rows share a level, the
        /// later row wins.
        /// </summary>
        private Dictionary<int, IItemStats> GetWeaponStatsById(ulong weaponId)
        {
            var result = new Dictionary<int, IItemStats>();
            var stats = LobbyNet.instance.Items.weaponDisplayStats.data;
            for (int i = 0; i < stats.Length; ++i)
            {
                if (stats[i].weapon == weaponId)
                {
                    result[stats[i].level] = new EquipItemStats(stats[i].characteristic1,
                        stats[i].characteristic2, stats[i].characteristic3, stats[i].characteristic4, stats[i].characteristic5, stats[i].characteristic6);
                }
            }
            return result;
        }

    }
}
