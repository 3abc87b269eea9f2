/*
 * Gives the main menu a per-user view of the lobby's client-side tables held by LobbyNet.instance.
 * It covers loadouts and possessions, which it sorts into equipment, craft materials and extractor
 * slots. It also reports rating, subscription status, account fields and currency-like amounts.
 * The constructor prepares queries on LobbyNet.instance.queryExecutor and wraps them in delegates.
 * The properties rerun those delegates or rescan the tables on every get, so each read reflects
 * current data and refills the same cached lists. Equip and unequip requests go through LobbyNet,
 * with the first loadout treated as the current one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ES;
using GameClient.Network;
using UnityEngine;

namespace GameClient.UI.MainMenu
{

    public class Profile
    {
        /// <summary>
        /// Row key compared against in the rating, subscription, account and extractor-query
        /// lookups, so it must be set before those are read.
        /// </summary>
        public ulong UserId;
        public ulong SessionId;
        /// <summary>
        /// Reused across reads: Loadouts clears and refills this list, so a caller holding the
        /// returned reference sees it change on the next read.
        /// </summary>
        readonly List<LoadoutInfo> loadouts = new List<LoadoutInfo>();
        /// <summary>
        /// Like the two lists below, cleared and refilled by UpdatePossessions on each read of the
        /// matching property.
        /// </summary>
        private readonly List<EquipItemPossession> equipPossessions = new List<EquipItemPossession>();
        private readonly List<MaterialPossession> materialPossessions = new List<MaterialPossession>();
        private readonly List<int> possessedExtractorsSlots = new List<int>();

        /// <summary>
        /// Built in the constructor so each delegate can capture its prepared query as a local.
        /// </summary>
        private Action queryLoadOuts;
        private Func<List<ActiveExtractor>> queryExtractors;
        private Func<int, ActiveExtractorInfo> queryExtractor;
        private Func<Rating> queryLeagueInfo;

        public Texture2D Avatar;
        

        /// <summary>
        /// Every query is prepared against LobbyNet.instance.queryExecutor, so the lobby network
        /// instance has to exist before a Profile is constructed.
        /// </summary>
        public Profile()
        {
            // Follows each Equipped row to its Loadout and that loadout's Account, and also to its
            // Possession and that possession's Item. The result is one row per equipped slot
            // carrying all five components.
            var qLoadouts =
                new Query()
                .Join<UserTables>()
               .Components(
                    (UserTables ts) => ts.equipped)
               .Join<UserTables>(
                    (UserTables ts) => ts.equipped,
                    (Equipped c) => c.loadout)
               .Components(
                    (UserTables ts) => ts.loadout)
               .Join<UserTables>(
                    (UserTables ts) => ts.loadout,
                    (Loadout c) => c.account)
               .Components(
                    (UserTables ts) => ts.account)
               .JoinTo1<UserTables>(
                    (UserTables ts) => ts.equipped,
                    (Equipped c) => c.possession)
               .Components(
                    (UserTables ts) => ts.possession)
               .Join<ItemTables>(
                    (UserTables ts) => ts.possession,
                    (Possession c) => c.item)
               .Components(
                    (ItemTables ts) => ts.item)
               .Prepare(LobbyNet.instance.queryExecutor);

            // Active extractor rows, restricted by the predicate to this user's account.
            var eQuery =
                new Query()
                .Join<UserTables>()
                .Components(
                    (UserTables ts) => ts.activeExtractor, c => c.account == UserId)
                .Prepare(LobbyNet.instance.queryExecutor);


            var leagueQuery =
                new Query()
                .Join<UserTables>()
                .Components(
                    (UserTables ts) => ts.rating)
                .Prepare(LobbyNet.instance.queryExecutor);

            var pUpgradeQuery =
                new Query()
                .Join<UserTables>()
                .Components(
                    (UserTables ts) => ts.possessionUpgrade)
                .Prepare(LobbyNet.instance.queryExecutor);

            // Rebuilds loadouts from scratch. The Exec table arguments must follow the join order
            // above: four user tables, then the items table.
            queryLoadOuts = () =>
                {
                    loadouts.Clear();
                    qLoadouts.Exec(
                    LobbyNet.instance.Users,//userId
                    LobbyNet.instance.Users,//loadoutId
                    LobbyNet.instance.Users,//accountId,
                    LobbyNet.instance.Users,//possessionId
                    LobbyNet.instance.Items,//itemId
                    (ulong eqId, ref Equipped eq,
                    ulong loId, ref Loadout lo,
                    ulong userId, ref Account user,
                    ulong possId, ref Possession possession,
                    ulong itemId, ref Item item) =>
                    {
                        // Rows arrive per equipped slot, so a loadout seen before is reused and
                        // only its first row creates the LoadoutInfo.
                        var loadout = loadouts.FirstOrDefault(l => l.Id == loId);
                        if (loadout == null)
                        {
                            loadout = new LoadoutInfo { Id = loId, Name = lo.name };
                            loadouts.Add(loadout);
                        }

                        // Only items in the equipment catalog can fill a slot; other item ids are
                        // logged and not placed.
                        var equippedItem = ItemsManager.Instance.EquipItems.FirstOrDefault(i => i.Id == itemId);

                        if (equippedItem != null)
                        {
                            // Writing by slot index means a later row for the same loadout and
                            // slot replaces the earlier one.
                            loadout.Content[eq.slot] = new EquipItemPossession(equippedItem, GetPossessionLevel(possId), possId,possession.amount);
                        }
                        else
                        {
                            Debug.LogWarningFormat("Loadout '{0}', for slot '{1}' contains item id = {2}!", loadout.Name, eq.slot, itemId);
                        }
                    });
                };

            // Scans every rating row and keeps the one keyed by UserId; with no match the caller
            // gets a new, default Rating.
            queryLeagueInfo = () =>
            {
                var result = new Rating();
                leagueQuery.Exec(
                    LobbyNet.instance.Users,//userId
                    (ulong id, ref Rating rating) =>
                    {

                        if (id == UserId)
                        {
                            result = rating;
                        }
                    });
                return result;
            };


            queryExtractors = () =>
                {
                    var result = new List<ActiveExtractor>();
                    eQuery.Exec(
                    LobbyNet.instance.Users,//userId
                    (ulong extractorId, ref ActiveExtractor extractor) =>
                        {

                            result.Add(extractor);
                        });

                    return result;
                };

            queryExtractor = (int slot) =>
                {
                    ActiveExtractorInfo result = null;
                    eQuery.Exec(
                        LobbyNet.instance.Users,//userId
                        (ulong extractorId, ref ActiveExtractor extractor) =>
                    {

                        if (extractor.slot == slot)
                        {
                            result = new ActiveExtractorInfo() { Id = extractorId, Extractor = extractor };
                        }
                    });

                    return result;
                };

        }

        /// <summary>
        /// Equips into CurrentLoadout at the item's own slot. Needs at least one loadout, since
        /// CurrentLoadout is null otherwise; onComplete is handed to LobbyNet.
        /// </summary>
        public void RequiestEquip(EquipItemPossession item, Action onComplete)
        {
            LobbyNet.instance.RequestEquip(item.PossessionId, CurrentLoadout.Id, item.Slot, onComplete);

        }

        public void RequiestUnequip(EquipmentSlot slot, Action onComplete)
        {
            LobbyNet.instance.RequestUnequip(CurrentLoadout.Id, slot, onComplete);
        }



        /// <summary>
        /// Not stored: each get reruns the loadout query and takes the first entry, or null when
        /// there are none.
        /// </summary>
        public LoadoutInfo CurrentLoadout
        {
            get { return Loadouts.FirstOrDefault(); }
        }

        public ulong GetSubscriptionStatus()
        {
            CurrentSubscriptionStatus status = new CurrentSubscriptionStatus();
            LobbyNet.instance.Users.currentSubscriptionStatus.TryGetCopy(UserId, ref status);


            // Returns the status only while it is unexpired in server time, i.e. local now minus
            // ClientServerTimeDiff. For example, expiry 12:00, local 11:50 and a difference of 5
            // minutes give server time 11:45, so 15 minutes remain and the status is returned.
            // Otherwise the method returns 0.
            if ((status.expireTime - (DateTime.Now - MainMenuModel.ClientServerTimeDiff)) > TimeSpan.Zero)
            {
                return status.status;
            }
            return 0;
        }

        public List<LoadoutInfo> Loadouts
        {
            get
            {
                queryLoadOuts();
                return loadouts;
            }
        }

        public List<EquipItemPossession> EquipItemPossessions
        {
            get
            {
                UpdatePossessions();
                return equipPossessions;
            }
        }

        public List<MaterialPossession> MaterialPossessions
        {
            get
            {
                UpdatePossessions();
                // Sorted on every read with the default comparer of MaterialPossession.
                materialPossessions.Sort();
                return materialPossessions;
            }
        }

        public List<int> ExtractorPossessionsSlots
        {
            get
            {
                UpdatePossessions();
                return possessedExtractorsSlots;
            }
        }

        public Common.Rating Rating
        {
            get { return this.queryLeagueInfo(); }
        }

        public Common.ActiveExtractor[] QueryExtractorsInfo
        {
            get
            {
                // Copies the first Count entries of the table's backing array into a new array
                // sized to Count. Unlike eQuery, this reads every row with no account filter.
                int count = LobbyNet.instance.Users.activeExtractor.Count;
                Common.ActiveExtractor[] vs = LobbyNet.instance.Users.activeExtractor.data;
                Common.ActiveExtractor[] exts = new Common.ActiveExtractor[count];
                for (int i = 0; i < count; i++)
                {
                    exts[i] = vs[i];
                }
                return exts;
            }
        }

        public ActiveExtractorInfo QueryExtractor(int index)
        {
            // Linear scan of the same table. ids and data are parallel arrays, so ids[i] is the
            // key of vs[i]; the first row whose slot matches wins, or the result is null.
            ActiveExtractorInfo result = null;
                int count = LobbyNet.instance.Users.activeExtractor.Count;
                Common.ActiveExtractor[] vs = LobbyNet.instance.Users.activeExtractor.data;
                ulong[] ids = LobbyNet.instance.Users.activeExtractor.ids;
                for (int i = 0; i < count; i++)
                {
                    if (vs[i].slot == index)
                    {
                        result = new ActiveExtractorInfo() { Id = ids[i], Extractor = vs[i] };
                        break;
                    }
                }
                return result;
        }

        public bool IsEquipped(EquipItemPossession selectedItem)
        {
            return CurrentLoadout.IsContainsItem(selectedItem);
        }

        /// <summary>
        /// These values live in the possession table as items whose amount is the value. For
        /// example, a level item with amount 7 reads as Level 7.
        /// </summary>
        public int HardCurrency { get { return GetItemsAmount(ItemsManager.Instance.HardCurrencyId); } }
        public int SoftCurrency { get { return GetItemsAmount(ItemsManager.Instance.SoftCurrencyId); } }
        public int Experience { get { return GetItemsAmount(ItemsManager.Instance.ExperienceId); } }
        public int Level { get { return GetItemsAmount(ItemsManager.Instance.LevelId); } }
        public int ArsenalGroup { get { return GetItemsAmount(ItemsManager.Instance.ArsenalGroupId); } }
        public int UpgradePoints { get { return GetItemsAmount(ItemsManager.Instance.UpgradePointsId); } }

        public string PlayerName { get { return LobbyNet.instance.Users.account.GetCopy(UserId).login; } }
        public string VkProfilePictureUrl { get { return LobbyNet.instance.Users.account.GetCopy(UserId).avatarUrl; } }

        public ulong QueryPossessionId(ulong itemId)
        {
            return LobbyNet.instance.Users.possession.First(possession => possession.item == itemId);
        }

        private int GetPossessionLevel(ulong possessionId)
        {
            // Starts from a new PossessionUpgrade, so the returned level is that default unless
            // TryGetCopy copies a row for possessionId.
            PossessionUpgrade upgrade = new PossessionUpgrade();
            LobbyNet.instance.Users.possessionUpgrade.TryGetCopy(possessionId, ref upgrade);
            return upgrade.level;
        }

        /// <summary>
        /// Classifies each possession row by item id in a fixed priority: equipment catalog first,
        /// then craft materials, then extractors. The flag is set once a category matches so later
        /// checks are skipped, and items found in no catalog are dropped.
        /// </summary>
        private void UpdatePossessions()
        {
            equipPossessions.Clear();
            materialPossessions.Clear();
            possessedExtractorsSlots.Clear();
            var count = LobbyNet.instance.Users.possession.Count;
            var possessionsData = LobbyNet.instance.Users.possession.data;
            // data and ids are parallel arrays; only the first Count entries are read.
            var possIds = LobbyNet.instance.Users.possession.ids;
            for (var i = 0; i < count; i++)
            {
                var itemNotHaveInfo = false;
                if (!itemNotHaveInfo)
                {
                    var possessedItem = ItemsManager.Instance.EquipItems.FirstOrDefault(it => it.Id == possessionsData[i].item);
                    if (possessedItem != null)
                    {
                        equipPossessions.Add(new EquipItemPossession(possessedItem,
                            GetPossessionLevel(possIds[i]), possIds[i], possessionsData[i].amount));
                        itemNotHaveInfo = true;
                    }
                }

                if (!itemNotHaveInfo)
                {
                    var possessedItem = ItemsManager.Instance.CraftMaterials.FirstOrDefault(it => it.Id == possessionsData[i].item);

                    if (possessedItem != null)
                    {
                        materialPossessions.Add(new MaterialPossession(possessedItem, possessionsData[i].amount, possIds[i]));
                        itemNotHaveInfo = true;
                    }
                }

                if (!itemNotHaveInfo)
                {
                    // Every extractor entry with a matching id adds its slot, so one possession
                    // can contribute more than one slot.
                    foreach (var extract in ItemsManager.Instance.ExtractorsInfo)
                    {
                        if (extract.id == possessionsData[i].item)
                        {
                            possessedExtractorsSlots.Add(extract.slot);
                        }
                    }
                }
            }
        }

        private int GetItemsAmount(ulong itemId)
        {
            // Takes the amount of the first possession with this item id. A fresh Possession is
            // the fallback, so an absent item yields its default amount.
            Common.Possession poss = new Common.Possession();
            LobbyNet.instance.Users.possession.TryCopyFirst(pos => pos.item == itemId, ref poss);
            return poss.amount;
        }
    }
}
