using System;
using System.Linq;
using System.Reflection;
using Common;
using GameClient.Managers;
using GameClient.Network;
using GameClient.UI.MainMenu;
using GameClient.UI.MainMenu.Views;
using GameClient.UI.MainMenu.Views.Arsenal;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.ClientJobs
{
    // The main menu's jobs on the started client. The menu scene's views are not written, so each job is run at
    // the deepest level without them: its model, or the LobbyNet call of its controller and the model refresh that follows.
    public partial class StartedClientTests
    {
        MainMenuModel Model
        {
            // Read through Instance on every use rather than kept.
            get { return MainMenuApplication.Instance.Model; }
        }

        EquipItemInfo Item(string name)
        {
            // First throws when no equip item has that name.
            return ItemsManager.Instance.EquipItems.First(i => i.Name == name);
        }

        /// <summary>
        /// ok stays null until a callback runs. Run's result is not checked, so a timeout reads as
        /// false.
        /// </summary>
        bool Purchase(ulong price, int amount = 1)
        {
            bool? ok = null;
            LobbyNet.instance.RequestPurchase(price, r => ok = true, () => ok = false, amount);
            client.Run(() => ok != null, 5);
            return ok == true;
        }

        /// <summary>
        /// The call gets the completion callback; the wait must end within 5.
        /// </summary>
        void Await(Action<Action> call)
        {
            bool done = false;
            call(() => done = true);
            Assert.True(client.Run(() => done, 5));
        }

        // the user's amount of an item that other tests change, set in the lobby stand-in; then the client fetches its profile
        void Own(string item, int amount)
        {
            // The lobby's account data is changed under a lock on accounts.
            lock (client.lobby.accounts)
            {
                var user = client.lobby.accounts.Get(client.UserId);
                var id = client.lobby.catalogue.items.item.First(i => i.name == item);
                // This adds the difference from the current amount. Owning 3 and asking for 1
                // passes -2; owning 0 and asking for 2 passes 2.
                client.lobby.shop.Add(client.UserId, user, id, amount - global::Servers.Shop.Amount(user, id), 0);
            }
            // The profile is fetched again so the client's models see the new amount.
            Await(done => LobbyNet.instance.RequestProfile(done));
        }

        // Job: user info (currencies, level, rating from the profile).
        [Fact]
        public void UserInfoShowsTheProfile()
        {
            // The model keeps what it last read, so it is refreshed before comparing.
            Model.UserInfoModel.RefreshUserInfo();
            Assert.Equal(LobbyNet.instance.CurrentProfile.SoftCurrency, Model.UserInfoModel.SoftCurrency);
            Assert.Equal(LobbyNet.instance.CurrentProfile.HardCurrency, Model.UserInfoModel.HardCurrency);
            Assert.Equal(LobbyNet.instance.CurrentProfile.Level, Model.UserInfoModel.UserLevel);
        }

        // Job: browse the arsenal: every weapon of the catalogue, the possessed ones with their level and the equipped one.
        [Fact]
        public void ArsenalListsWeaponsAndThePossessedOnes()
        {
            var weapons = Model.ArsenalPanelModel.WeaponsListModel;
            weapons.UpdatePossessedWeapons();
            Assert.Contains(weapons.AllWeapons, w => w.Name == "ak74");
            // At the start the mp5 is possessed at level 1 and equipped.
            Assert.Equal(1, weapons.FindItemInPossessed(Item("mp5").Id).Level);
            Assert.Equal(Item("mp5").Id, weapons.EquippedWeapon.Id);
        }

        // Job: upgrade a weapon: its materials bought, then the upgrade recipe.
        [Fact]
        public void WeaponUpgradeRaisesItsLevel()
        {
            var weapons = Model.ArsenalPanelModel.WeaponsListModel;
            var mp5 = weapons.FindItemInPossessed(Item("mp5").Id);
            // Each material is bought in its required amount before the recipe's price is paid.
            foreach (var material in mp5.Recipe.MaterialRequirements)
                Assert.True(Purchase(material.Price.PriceId, material.Amount));
            Assert.True(Purchase(mp5.Recipe.PriceId));
            weapons.UpdatePossessedWeapons();
            // One upgrade takes the mp5 from level 1 to 2.
            Assert.Equal(2, weapons.FindItemInPossessed(Item("mp5").Id).Level);
        }

        // Job: buy and equip clothes.
        [Fact]
        public void ClothesBoughtAndEquipped()
        {
            var clothes = Model.ArsenalPanelModel.ClothesPanelModel;
            Assert.True(Purchase(Item("helmet_light").CraftRecipe.PriceId));
            // Refreshed before the lookup so the new helmet is among the possessions.
            clothes.OnUserInfoRefresh();
            var helmet = clothes.FindItemInPossessed(Item("helmet_light").Id);
            Await(done => LobbyNet.instance.CurrentProfile.RequiestEquip(helmet, done));
            clothes.OnUserInfoRefresh();
            // Compared by PossessionId, not by item.
            Assert.Equal(helmet.PossessionId, clothes.EquippedItems[EquipmentSlot.Helmet].PossessionId);
        }

        // Job: buy, equip and unequip a consumable.
        [Fact]
        public void ConsumableBoughtEquippedAndUnequipped()
        {
            var consumables = Model.ArsenalPanelModel.ConsumablesModel;
            var grenade = consumables.AllItems.First(i => i.Name == "grenade_rgd5");
            Assert.True(Purchase(grenade.CraftRecipe.PriceId));
            consumables.RefreshUserInfo();
            var possession = consumables.FindItemInPossessed(grenade.Id);
            // One craft purchase gives an amount of 3.
            Assert.Equal(3, possession.Amount);
            Await(done => LobbyNet.instance.CurrentProfile.RequiestEquip(possession, done));
            consumables.RefreshUserInfo();
            // Single throws unless exactly one slot holds this possession.
            var slot = consumables.EquippedItems.Single(e => e.Value.PossessionId == possession.PossessionId).Key;
            Await(done => LobbyNet.instance.CurrentProfile.RequiestUnequip(slot, done));
            consumables.RefreshUserInfo();
            // An emptied slot may hold null, hence the null check.
            Assert.DoesNotContain(consumables.EquippedItems, e => e.Value != null && e.Value.PossessionId == possession.PossessionId);
        }

        // Job: buy a chest: its content is received into the possessions.
        [Fact]
        public void ChestBoughtGivesItsContent()
        {
            var chest = ItemsManager.Instance.ChestItems.First(c => c.Recipe.HardCurrency > 0);
            ulong[] received = null;
            // There is no failure callback; a refusal leaves received null and the wait fails.
            LobbyNet.instance.RequestPurchase(chest.Recipe.PriceId, r => received = r.ItemAmount.Select(a => a.item).ToArray(), null);
            Assert.True(client.Run(() => received != null, 5));
            Assert.NotEmpty(received);
            ulong user = client.UserId;
            // Every item received must appear as this user's possession in the client's copy of
            // the users.
            Assert.All(received, item => Assert.True(LobbyNet.instance.Users.possession.Any(p => p.account == user && p.item == item)));
        }

        // Job: buy an extractor slot.
        [Fact]
        public void ExtractorSlotBought()
        {
            var extractors = Model.ExtractableItemsPanelModel;
            // Extractor 1 is not possessed at the start; the purchase opens it.
            Assert.False(extractors.IsExtractorPossessed(1));
            Assert.True(Purchase(extractors.GetExtractorOpenConditionInfo(1).priceId));
            Assert.True(extractors.IsExtractorPossessed(1));
        }

        // Job: the bank: BankController fills BankPanelModel's gold and credits lists from the catalogue's productGoogle
        // bundles; a purchase stops in BankController.BuyProduct before the store: it takes VK sign-in's user id (refused here).
        [Fact]
        public void BankListsItsProductsAndAPurchaseStopsBeforeTheStore()
        {
            var bank = Model.BankPanelModel;
            // Sorted because the order of the list is not checked.
            Assert.Equal(new[] { 100, 500 }, bank.HardCurrencyProductsInfo.Select(p => p.Amount).OrderBy(a => a));
            Assert.Equal(new[] { 5000 }, bank.SoftCurrencyProductsInfo.Select(p => p.Amount));
            string logged = "";
            Application.LogCallback log = (message, trace, type) => logged += message + "\n";
            Application.logMessageReceived += log;
            MainMenuApplication.Instance.Controller.BankController.OnCurrencyBuyButtonClick(bank.HardCurrencyProductsInfo[0].ProductId);
            // The handler is removed before the assertion, so a failing check leaves no handler
            // attached.
            Application.logMessageReceived -= log;
            Assert.Contains("BuyProductID FAIL. Not initialized.", logged);
        }

        // Job: watch an ad: AdsPanelView shows the menu's ads button only while an ad is ready, and the ad stand-in has
        // none. The menu scene's AdsPanel is not written: the test makes what the view binds.
        [Fact]
        public void AdsButtonHiddenWithoutAnAd()
        {
            var button = Host.Scenes.Build(new GameObject("AdsPanelOpenButton"), ": Button, CanvasGroup");
            button.transform.SetParent(MainMenuApplication.Instance.transform, false);
            var panel = Host.Scenes.Build(new GameObject("AdsPanel"), "BlackScreenButton: Image, SelectableItemHandler", "Window: CanvasGroup",
                "Window/ChestOpenedImage: Image, Animation", "Window/ChestClosedImage: Image", "Window/HeaderText: Text",
                "Window/Button: Button", "Window/Button/Text: Text", "Window/Button/PlayImage: Image");
            // The panel is active, so AddComponent runs the view's Awake at once. The check below
            // runs with no frame between them.
            panel.AddComponent<AdsPanelView>();
            Assert.False(button.GetComponent<CanvasGroup>().blocksRaycasts);
            // Destroy takes effect at the end of the frame; later tests share this client.
            UnityEngine.Object.Destroy(panel);
            UnityEngine.Object.Destroy(button);
        }

        // Job: to battle: the lobby confirms the map and gives the game server of the match.
        [Fact]
        public void ToBattleGetsTheMapAndTheGameServer()
        {
            // the game servers that Pinger asked for at the menu's start have arrived (replies come in order)
            Await(done => LobbyNet.instance.RequestProfile(done));
            string map = null;
            // An empty map lets the lobby choose. A failure sets map to "", so the wait ends
            // either way and the equality check then fails.
            LobbyNet.instance.Play("", m => map = m, () => map = "");
            Assert.True(client.Run(() => map != null, 5));
            Assert.Equal(global::Servers.LobbyServer.DefaultMap, map);
            Assert.NotEqual(0ul, LobbyNet.instance.CurrentMatchId);
            // The lobby's match id is handed to Net as well.
            Assert.Equal(LobbyNet.instance.CurrentMatchId, Common.Game.Net.instance.MatchID);
        }

        // Job: open an arsenal group with hard currency.
        [Fact]
        public void ArsenalGroupOpened()
        {
            var weapons = Model.ArsenalPanelModel.WeaponsListModel;
            // Set to 1 because other tests raise it to 2; the purchase must take it from 1 to 2.
            Own("arsenal group", 1);
            client.Grant("ad_reward", 6);
            Assert.True(Purchase(weapons.GroupBuyPriceId));
            Assert.Equal(2, weapons.UsersArsenalGroup);
        }

        // Job: buy a weapon of an opened group and equip it.
        [Fact]
        public void WeaponBoughtAndEquipped()
        {
            var weapons = Model.ArsenalPanelModel.WeaponsListModel;
            Own("arsenal group", 2);
            // Another test gives the ak74, so ownership is reset to 0 before buying.
            Own("ak74", 0);
            client.Grant("ad_reward", 20);
            Assert.True(Purchase(Item("ak74").CraftRecipe.PriceId));
            weapons.UpdatePossessedWeapons();
            var ak74 = weapons.FindItemInPossessed(Item("ak74").Id);
            Await(done => LobbyNet.instance.CurrentProfile.RequiestEquip(ak74, done));
            weapons.UpdatePossessedWeapons();
            Assert.Equal(ak74.PossessionId, weapons.EquippedWeapon.PossessionId);
        }

        // Job: lease a weapon: it is possessed for the lease's time.
        [Fact]
        public void WeaponLeasedForItsTime()
        {
            var leases = Model.ArsenalPanelModel.LeaseItemsListModel;
            client.Grant("ad_reward", 2);
            var svd = leases.AllItems.First(i => i.Name == "svd");
            var day = svd.LeaseRecipes.First(r => r.Duration == TimeSpan.FromDays(1));
            Assert.True(Purchase(day.PriceId));
            leases.OnUserInfoRefresh();
            var lease = leases.FindItemInPossessed(svd.Id);
            // A one-day lease, checked with an hour's margin either way.
            Assert.InRange(lease.TimeLeft, TimeSpan.FromHours(23), TimeSpan.FromHours(25));
        }

        // Job: lease expiry: when the lease's time passes, the model's timer drops the lease and says which one ran out,
        // the battle is not allowed with it equipped and the lobby refuses it. The lobby's lease is cut to a second here.
        [Fact]
        public void LeaseExpiryDropsTheLeaseAndBlocksTheBattle()
        {
            var leases = Model.ArsenalPanelModel.LeaseItemsListModel;
            var weapons = Model.ArsenalPanelModel.WeaponsListModel;
            // Kept so it can be equipped again at the end; later tests expect it equipped.
            var armed = weapons.EquippedWeapon;
            client.Grant("ad_reward", 2);
            var svd = leases.AllItems.First(i => i.Name == "svd");
            Assert.True(Purchase(svd.LeaseRecipes.First().PriceId));
            lock (client.lobby.accounts)
            {
                var user = client.lobby.accounts.Get(client.UserId);
                var id = user.possession.First(p => p.item == svd.Id);
                var possession = user.possession.GetCopy(id);
                possession.expireTime = DateTime.Now.AddSeconds(1);
                // The possession, changed to expire in one second, is written back into the
                // account.
                user.possession.AddReplace(id, possession);
            }
            // Fetched again so the client sees the short expiry.
            Await(done => LobbyNet.instance.RequestProfile(done));
            ulong over = 0;
            // Set before the refresh, so it is in place whenever the timer fires.
            leases.onItemLeaseDurationOver = item => over = item;
            leases.OnUserInfoRefresh();
            var lease = leases.FindItemInPossessed(svd.Id);
            // The lease is equipped so that, once it expires, the battle check finds it equipped.
            Await(done => LobbyNet.instance.RequestEquip(lease.PossessionId, LobbyNet.instance.CurrentProfile.CurrentLoadout.Id, lease.Slot, done));
            // The wait ends only when the callback has run and the lease has been dropped.
            Assert.True(client.Run(() => over != 0 && leases.FindItemInPossessed(svd.Id) == null, 5));
            Assert.Equal(svd.Id, over);
            Assert.False(leases.GetIsItAllowedToGoIntoBattle());
            bool? refused = null;
            // A refused Play comes back through the failure callback.
            LobbyNet.instance.Play("", m => refused = false, () => refused = true);
            Assert.True(client.Run(() => refused != null, 5));
            Assert.True(refused);
            // The previous weapon is equipped again so later tests start from the usual loadout.
            Await(done => LobbyNet.instance.CurrentProfile.RequiestEquip(armed, done));
        }

        // Job: repair a weapon worn in a match. The game server ends the match; here the test ends it, and the lobby
        // pushes MatchAward, on which the client fetches its profile and AwardManager keeps the award; the repair is the
        // call of UpgradePanelController.OnRequestRepair, then the profile and the models' refresh.
        [Fact]
        public void WeaponWornInAMatchRepaired()
        {
            // the game servers that Pinger asked for at the menu's start have arrived (replies come in order)
            Await(done => LobbyNet.instance.RequestProfile(done));
            string map = null;
            LobbyNet.instance.Play("", m => map = m, () => map = "");
            Assert.True(client.Run(() => map != null, 5));
            // null awards here, an empty dictionary in MatchResultTests; both calls are checked to
            // return true.
            Assert.True(client.lobby.MatchEnded(client.UserId, LobbyNet.instance.CurrentMatchId, true, null));
            Assert.True(client.Run(() => AwardManager.Instance.NotShownMatchAward.ContainsKey(LobbyNet.instance.CurrentMatchId), 5));
            var weapons = Model.ArsenalPanelModel.WeaponsListModel;
            weapons.UpdatePossessedWeapons();
            var weapon = weapons.EquippedWeapon;
            // The match wore the equipped weapon below full health.
            Assert.True(weapon.Health < 100);
            Model.UserInfoModel.RefreshUserInfo();
            // Read before the repair to show afterwards that it was paid for.
            int soft = Model.UserInfoModel.SoftCurrency;

            bool? repaired = null;
            LobbyNet.instance.RequestRepairPossession(weapon.PossessionId, ok => repaired = ok);
            Assert.True(client.Run(() => repaired != null, 5));
            Assert.True(repaired);
            // The profile comes first, then the models read it.
            Await(done => LobbyNet.instance.RequestProfile(done));
            weapons.UpdatePossessedWeapons();
            Model.UserInfoModel.RefreshUserInfo();
            Assert.Equal(100, weapons.EquippedWeapon.Health);
            Assert.True(Model.UserInfoModel.SoftCurrency < soft);
        }

        // Job: the lock window that the menu's server jobs show (LockView.Enable(message, 0.5f) ... Disable()): it blocks
        // at once, shows its message after the delay (the animator's "enabled") and lifts on Disable. The menu scene's
        // LockPanel is not written: the test makes what the view binds (Image, Animator, LockObjects/Text).
        [Fact]
        public void LockWindowShowsItsMessageAfterTheDelay()
        {
            var panel = Host.Scenes.Build(new GameObject("LockPanel"), ": Image, Animator", "LockObjects/Text: Text");
            var animator = panel.GetComponent<Animator>();
            var label = panel.GetComponentInChildren<Text>();
            var lockView = panel.AddComponent<LockWindowView>();

            lockView.Enable("wait", 0.5f);
            // Enabled, with its text, at once, while the animator flag stays false until the delay
            // has passed.
            Assert.True(lockView.Enabled);
            Assert.Equal("wait", label.text);
            Assert.False(animator.GetBool("enabled"));
            // Turns true once the 0.5 delay has passed.
            Assert.True(client.Run(() => animator.GetBool("enabled"), 2));
            lockView.Disable();
            Assert.False(lockView.Enabled);
            // Disable clears the flag at once, with no delay.
            Assert.False(animator.GetBool("enabled"));
            UnityEngine.Object.Destroy(panel);
        }

        // Job: the messages window: ShowMessage puts the header, the text and a button per ButtonParams (from the
        // buttons' pool) and fades in; a button runs its action; HideMessage fades out and runs the message's own action.
        // The menu scene's MessengerPanel is not written: the test makes what the view binds.
        [Fact]
        public void MessagesWindowShowsItsButtonsAndHides()
        {
            var panel = Host.Scenes.Build(new GameObject("MessengerPanel"), MessengerPanel);
            var canvas = panel.GetComponent<CanvasGroup>();
            var text = panel.transform.Find("MessageBackImage/Text").GetComponent<Text>();
            var header = panel.transform.Find("MessageBackImage/HeaderText").GetComponent<Text>();
            var container = panel.transform.Find("MessageBackImage/ButtonsContainer");
            var messages = panel.AddComponent<MessagesPanelView>();

            bool yes = false, closed = false;
            messages.ShowMessage("header", "text", () => closed = true);
            // This second message replaces the first. Its only button comes from ButtonParams, and
            // it has no close action of its own.
            messages.ShowMessage("header", "text", new MessagesPanelView.ButtonParams { text = "yes", action = () => yes = true });
            Assert.Equal("header", header.text);
            Assert.Equal("text", text.text);
            // One button per ButtonParams; the replaced message left none behind.
            Assert.Equal(1, container.childCount);
            Assert.Equal("yes", container.GetChild(0).GetComponentInChildren<Text>().text);
            // Interactable is checked only after the fade-in has reached 1.
            Assert.True(client.Run(() => canvas.alpha == 1f, 2));
            Assert.True(canvas.interactable);
            container.GetChild(0).GetComponent<Button>().onClick.Invoke();
            Assert.True(yes);
            messages.HideMessage();
            // HideMessage did not run the replaced message's action.
            Assert.False(closed);
            Assert.True(client.Run(() => canvas.alpha == 0f, 2));
            Assert.False(canvas.interactable);
            messages.ShowMessage("header", "text", () => closed = true);
            messages.HideMessage();
            // HideMessage runs the current message's own action at once, while it starts the
            // fade-out.
            Assert.True(closed);
            UnityEngine.Object.Destroy(panel);
        }

        // Job: upgrade a material: two of the worse one and credits make one of the better.
        [Fact]
        public void MaterialUpgraded()
        {
            var store = Model.ArsenalPanelModel.StorePanelModel;
            var carbon = ItemsManager.Instance.CraftMaterials.First(m => m.Name == "carbon");
            // Both amounts are set exactly because other tests change them; the purchase then
            // takes carbon from 1 to 2.
            Own("steel", 2);
            Own("carbon", 1);
            Assert.True(Purchase(carbon.CraftRecipe.PriceId));
            store.OnUserInfoRefresh();
            Assert.Equal(2, store.FindMaterialPossession(carbon.Id).Amount);
        }

        // Job: take extracted content: a chest put into an extractor, opened early for hard currency.
        [Fact]
        public void ExtractedContentTaken()
        {
            client.Grant("ad_reward", 2);
            client.Grant("chest_small_extract", 1);
            var extractor = LobbyNet.instance.CurrentProfile.QueryExtractor(0);
            Common.Lobby.Protocol.L2C.TakeExtractedContentResult taken = null;
            LobbyNet.instance.TakeExtractedContent(extractor.Id, r => taken = r, () => { }, true);
            Assert.True(client.Run(() => taken != null, 5));
            Assert.NotEmpty(taken.ItemAmount);
        }

        // Job: premium subscription bought with hard currency.
        [Fact]
        public void PremiumSubscribed()
        {
            client.Grant("ad_reward", 20);
            var week = Model.BankPanelModel.PremiumProductPriceInfo.First();
            Assert.True(Purchase(week.HardCurrencyPriceId));
            // Time left must be within an hour of the product's duration.
            Assert.InRange(Model.PremiumPanelModel.GetPremiumTimeLeft(), week.Duration - TimeSpan.FromHours(1), week.Duration + TimeSpan.FromHours(1));
        }

        // Job: level up: enough experience buys the next level's price, which gives the level and its award.
        [Fact]
        public void LevelUpAwarded()
        {
            // the model keeps what RefreshUserInfo read: refreshed after each profile, as UserInfoController does
            var user = Model.UserInfoModel;
            user.RefreshUserInfo();
            int level = user.UserLevel;
            // The requirement is indexed by the target level. The model is refreshed after each
            // grant, since it keeps what it last read.
            while (user.Experience < AwardManager.Instance.LevelUpRequirements[level + 1])
            {
                client.Grant("match_victory", 1);
                user.RefreshUserInfo();
            }
            ulong[] received = null;
            LobbyNet.instance.RequestPurchase(AwardManager.Instance.LevelUpPrices[level + 1], r => received = r.ItemAmount.Select(a => a.item).ToArray(), null);
            Assert.True(client.Run(() => received != null, 5));
            user.RefreshUserInfo();
            Assert.Equal(level + 1, user.UserLevel);
            // Besides the level item, the level's price must give at least one other item: its
            // award.
            Assert.Contains(received, item => item != ItemsManager.Instance.LevelId);
        }

        // Job: quit: the settings panel's exit button asks through the menu's messages window, and its Yes calls
        // Application.Quit (the stand-in records it; Host's frame loop stops on it). The menu scene's SettingsPanel,
        // MessengerPanel and options button are not written: the test makes what the views bind. MainMenuView binds its
        // panels in Awake only from the whole menu scene, so the test gives it the messages panel (protected setter).
        [Fact]
        public void QuitAskedByTheExitButtonAndDone()
        {
            var messagesPanel = Host.Scenes.Build(new GameObject("MessengerPanel"), MessengerPanel);
            var header = messagesPanel.transform.Find("MessageBackImage/HeaderText").GetComponent<Text>();
            var container = messagesPanel.transform.Find("MessageBackImage/ButtonsContainer");
            var messagesView = typeof(MainMenuView).GetProperty("MessagesPanelView");
            // The setter is protected, so it is reached through reflection. It is set to null
            // again before the end of the test.
            messagesView.SetValue(MainMenuApplication.Instance.View, messagesPanel.AddComponent<MessagesPanelView>());

            var options = Host.Scenes.Build(new GameObject("TopPanelBg"), "OptionsButton: Button");
            options.transform.SetParent(MainMenuApplication.Instance.transform, false);
            var settings = Host.Scenes.Build(new GameObject("SettingsPanel"), ": Button, Animation", "Window/Fullscreen/FullscreenSettingsText: Text",
                "Window/Fullscreen/FullscreenToggle: Image, Toggle", "Window/MusicVolume/MuteToggle: Image, Toggle", "Window/MusicVolume/VolumeSlider: Slider",
                "Window/SoundsVolume/MuteToggle: Image, Toggle", "Window/SoundsVolume/VolumeSlider: Slider", "Window/Exit/ExitButton: Button");
            var exit = settings.transform.Find("Window/Exit/ExitButton").GetComponent<Button>();
            settings.AddComponent<SettingsPanelView>();
            // The panel binds its buttons in Start, so one frame runs before the click.
            Engine.Frame(); // the panel's Start binds its buttons

            exit.onClick.Invoke();
            Assert.Equal(LocalizationManager.instance.GetLocalizedValue("ApplicationQuitQuestionHeader"), header.text);
            // Two buttons are shown; the first one is Yes.
            Assert.Equal(2, container.childCount);
            // No quit is requested before Yes is pressed.
            Assert.False(Engine.QuitRequested);
            container.GetChild(0).GetComponent<Button>().onClick.Invoke();
            Assert.True(Engine.QuitRequested);
            // Cleared so later tests do not keep a destroyed panel in the view.
            messagesView.SetValue(MainMenuApplication.Instance.View, null);
            UnityEngine.Object.Destroy(settings);
            UnityEngine.Object.Destroy(options);
            UnityEngine.Object.Destroy(messagesPanel);
        }

        // Job: browse and select arsenal items: a weapon's toggle of the arsenal list (WeaponListView) ->
        // WeaponsWindowController.OnWeaponButtonClick -> ArsenalWindowView.ShowWeaponSelection -> UpgradeItemPanelView.Show:
        // the upgrade panel shows the selected weapon's name, level and stats: the ak74, possessed in the second arsenal
        // group. The menu
        // scene's arsenal window is not written: the test makes what the views bind. MainMenuView binds it in Awake only
        // from the whole menu scene (its BindGameObjects stops at the first missing panel), so the test gives it the
        // arsenal view (protected setter) and joins the arsenal controllers to it as MainMenuApplication.Start does.
        [Fact]
        public void ArsenalWeaponSelectedShowsItsInfo()
        {
            Own("arsenal group", 2);
            // The ak74 belongs to the second arsenal group, so two groups are owned first.
            Own("ak74", 1);
            Model.ArsenalPanelModel.WeaponsListModel.UpdatePossessedWeapons();
            var arsenal = ArsenalWindow();

            arsenal.GetComponent<ArsenalWindowView>().WeaponsListView.SelectItem(Item("ak74")); // turns the item's toggle on
            Assert.True(MainMenuApplication.Instance.GetComponent<Animator>().GetBool("ArsenalInfoWindow"));
            Assert.Equal(LocalizationManager.instance.GetLocalizedValue("ak74"), Label(arsenal, "ItemDescriptionPanel/ItemName"));
            Assert.Equal("I", Label(arsenal, "ItemDescriptionPanel/Level"));
            var stats = (EquipItemStats)Item("ak74").Stats[1];
            // The int cast drops the fraction: a stat of 12.7 is shown as "12".
            Assert.Equal(((int)stats.characteristic1).ToString(), Label(arsenal, "StatsPanel/StatsGrid/characteristic1/current"));
            CloseArsenalWindow(arsenal);
        }

        // Job: browse and select arsenal items, clothes: a toggle of the clothes list (ClothesListView) ->
        // ClothesWindowController.OnClothesSelect -> ArsenalWindowView.ShowClothesSelection -> UpgradeItemPanelView.Show:
        // the upgrade panel shows the equipped vest with its armour and no level or equip button.
        [Fact]
        public void ArsenalClothesSelectedShowsItsInfo()
        {
            var clothes = Model.ArsenalPanelModel.ClothesPanelModel;
            clothes.OnUserInfoRefresh();
            var vest = clothes.FindItemInPossessed(Item("vest_light").Id);
            var arsenal = ArsenalWindow();

            arsenal.GetComponent<ArsenalWindowView>().ClothesListView.SelectItem(vest); // turns the item's toggle on
            Assert.Equal(LocalizationManager.instance.GetLocalizedValue("vest_light"), Label(arsenal, "ItemDescriptionPanel/ItemName"));
            // Clothes show no level, so the label is empty.
            Assert.Equal("", Label(arsenal, "ItemDescriptionPanel/Level"));
            var stats = (EquipItemStats)vest.CurrentStats;
            Assert.Equal(((int)stats.characteristic1).ToString(), Label(arsenal, "StatsPanel/StatsGrid/characteristic1/current"));
            Assert.False(arsenal.transform.Find("UpgradeItemPanel/Window/ItemDescriptionPanel/EquipButton").gameObject.activeSelf);
            CloseArsenalWindow(arsenal);
        }

        // The arsenal window (ArsenalWindowPanel) with what its views bind, woken, joined and started.
        GameObject ArsenalWindow()
        {
            // Path prefixes end with '/'; TrimEnd('/') turns a prefix into the path of the object
            // itself.
            string list = "ArsenalWindow/Weapons/", scroll = list + "WeaponsScrollView/", button = scroll + "ButtonsPrefabsPool/Button/";
            string lease = scroll + "LeasePrefabsPool/Tab/", group = scroll + "GroupsPrefabsPool/Group/", panel = "UpgradeItemPanel/Window/";
            string info = panel + "ItemDescriptionPanel/", recipe = panel + "RecipePanel/", icon = ": RawImage, AspectRatioFitter, DownloadableIcon";
            string clothes = "ArsenalWindow/Clothes/ClothesScrollView/", tab = clothes + "PrefabsPool/Tab/";
            var lines = new[]
            {
                list.TrimEnd('/') + ": WeaponListView, CanvasGroup",
                list + "Filters/ToggleNormal: Toggle", list + "Filters/ToggleNormal/Label: Text",
                list + "Filters/ToggleLease: Toggle", list + "Filters/ToggleLease/Label: Text",
                scroll + "WeaponGroupsGrid: ToggleGroup", scroll + "LeaseWeaponsGrid: ToggleGroup",
                group.TrimEnd('/') + ": ArsenalGroupView", group + "GroupLockedObj: CanvasGroup", group + "GroupLockedObj/Button: Button",
                group + "GroupLockedObj/UpgradePointsImage/TextsContainer/UpgradePointsAmount: Text",
                group + "GroupLockedObj/UpgradePointsImage/TextsContainer/Cost: Text", group + "GroupLockedBg: Image",
                button + "toggle: Toggle", button + "toggle/CostObj/Text: Text", button + "toggle/Level: Text",
                button + "toggle/WeaponImgFill/WeaponImg" + icon, button + "toggle/EquippedImg: Image", button + "toggle/RepairImage: Image",
                button + "toggle/RepairImage/Text: Text", button + "toggle/DecorBg: Image", button + "toggle/UnlockedImg: Image",
                button + "UpgradeAvailableImg: Image",
                lease + "toggle: Toggle", lease + "CostObj/Text: Text", lease + "LockedImage: Image", lease + "LockedImage/Text: Text",
                lease + "IconImgFill/Img" + icon,
                "ArsenalWindow/Clothes: CanvasGroup", "ArsenalWindow/Clothes/ClothesScrollView: ClothesListView", clothes + "ClothesGrid: ToggleGroup",
                tab + "toggle: Toggle", tab + "WeaponImgFill/WeaponImg" + icon, tab + "EquippedImg: Image", tab + "CostImg: Image",
                tab + "CostImg/Text: Text", tab + "LockedImage: Image", tab + "LockedImage/Text: Text", tab + "UnlockedImage: Image", tab + "DecorBg: Image",
                "ArsenalWindow/Consumables: CanvasGroup", "ArsenalWindow/Consumables/ConsumablesScrollView: ConsumablesListView",
                "UpgradeItemPanel: UpgradeItemPanelView",
                info + "ItemName: Text", info + "Level: Text", info + "ItemImageFillZone/Image" + icon, panel + "CloseButton: Button",
                info + "EquipButton: Button", info + "EquipButton/Text: Text", info + "TextDescription: Text", info + "ConsumableAmountText: Text",
                info + "FixButton: Button", info + "FixButton/Price: Text", info + "RepairImage/Text: Text", info + "RepairImage/DamageReduce: Text",
                recipe.TrimEnd('/') + ": EquipItemUpgradeRecipeView", recipe + "UpgradeButton: Button", recipe + "UpgradeButton/Text: Text",
                recipe + "UpgradeButton/Container/CostText: Text", recipe + "UpgradeButton/Container/Image: Image", recipe + "Header: Text",
                recipe + "RecipeGrid", recipe + "PrefabsPool/Material: SelectableItemHandler", recipe + "PrefabsPool/Material/ImageFill/Image" + icon,
                recipe + "PrefabsPool/Material/CounterBg/CounterText: Text",
                panel + "StatsPanel/StatsGrid: CanvasGroup",
                panel + "BuyButton: Image, Button", panel + "BuyButton/Text: Text", panel + "BuyButton/CostText: Text",
                panel + "BuyButton/CostText/HardCurrencyImage: Image", panel + "BuyButton/CostText/SoftCurrencyImage: Image",
                panel + "TimeLeftText: Text", panel + "TimeLeftImage: Image",
                panel + "LeaseItemCostObj/CostStatic: Text", panel + "LeaseItemCostObj/PrefabsPool/Cost/Duration: Text",
                panel + "LeaseItemCostObj/PrefabsPool/Cost/Cost: Text",
                panel + "SelectLeaseCostObj: Button", panel + "SelectLeaseCostObj/Bg/CloseButton: Button",
                panel + "SelectLeaseCostObj/PrefabsPool/Option: Button", panel + "SelectLeaseCostObj/PrefabsPool/Option/Duration: Text",
                panel + "SelectLeaseCostObj/PrefabsPool/Option/Cost: Text",
                "LockedGroupPanel: LockedGroupPanelView", "StorePanel: StorePanelView",
                "ChestsPanel: ChestsPanelView, CanvasGroup, Animation", "ChestsPanel/ChestsScrollView/Grid: ToggleGroup",
                "ChestsPanel/BlackScreen/ScrollBg/ChestPreviewScrollView/Grid", "ChestsPanel/BlackScreen/ScrollBg/ClosePreviewButton: Button",
                "ChestsPanel/BlackScreen/ScrollBg/Description: Text", "ChestsPanel/BlackScreen/ScrollBg/ChestPreviewScrollView/PrefabsPool/Material",
                "ChestsPanel/ChestsScrollView/PrefabsPool/Chest/toggle: Toggle", "ChestsPanel/ChestsScrollView/PrefabsPool/Chest/CostImg/Text: Text",
                "ChestsPanel/ChestsScrollView/PrefabsPool/Chest/ImgFill/Img" + icon, "ChestsPanel/ChestsScrollView/PrefabsPool/Chest/BuyButton: Button",
            }.Concat(typeof(EquipItemStats).GetProperties().SelectMany(stat => new[]
            {
                panel + "StatsPanel/StatsGrid/" + stat.Name + "/current: Text", panel + "StatsPanel/StatsGrid/" + stat.Name + "/name: Text",
                panel + "StatsPanel/StatsGrid/" + stat.Name + "/DiffTextContainer/difference: Text",
                panel + "StatsPanel/StatsGrid/" + stat.Name + "/DiffTextContainer/sign: Text", panel + "StatsPanel/StatsGrid/" + stat.Name + "/Image: Image",
            })).Concat(new[] { "Weapons", "Clothes", "Consumables", "Store" }.SelectMany(bookmark => new[]
            {
                "ArsenalWindow/Slots/" + bookmark + ": Toggle", "ArsenalWindow/Slots/Checkmarks/Checkmark" + bookmark + "/slotName: Text",
            }));
            // The root stays inactive while it is built, so no view's Awake runs before all its
            // children and ArsenalWindowView exist.
            var arsenal = Build("ArsenalWindowPanel", lines.ToArray());
            arsenal.AddComponent<ArsenalWindowView>();
            // the panels this job does not open stay inactive: their own contents are not made
            foreach (var closed in new[] { "ArsenalWindow/Consumables", "LockedGroupPanel", "StorePanel" })
                arsenal.transform.Find(closed).gameObject.SetActive(false);
            // Activating the root runs the views' Awake. Unity skips Awake on the inactive
            // children set above.
            arsenal.SetActive(true);
            // Set before InitReferences, which joins the arsenal controllers to this view.
            typeof(MainMenuView).GetProperty("ArsenalView").SetValue(MainMenuApplication.Instance.View, arsenal.GetComponent<ArsenalWindowView>());
            MainMenuApplication.Instance.Controller.ArsenalController.InitReferences();
            Engine.Frame(); // the views' Start: the lists are filled from the models
            return arsenal;
        }

        void CloseArsenalWindow(GameObject arsenal)
        {
            // Undoes what ArsenalWindow and the selection set on the shared menu, so the next
            // window starts clean.
            MainMenuApplication.Instance.GetComponent<Animator>().SetBool("ArsenalInfoWindow", false);
            MainMenuApplication.Instance.Controller.OnMalevichButtonClickCallback = null;
            typeof(MainMenuView).GetProperty("ArsenalView").SetValue(MainMenuApplication.Instance.View, null);
            var arsenalController = MainMenuApplication.Instance.Controller.ArsenalController;
            foreach (var controller in new object[] { arsenalController, arsenalController.WeaponsWindowController,
                arsenalController.ClothesWindowController, arsenalController.UpgradePanelController })
                controller.GetType().GetField("view", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controller, null);
            UnityEngine.Object.DestroyImmediate(arsenal); // at once: the next window's FindObjectOfType finds no old chests panel
        }

        // the menu scene's MessengerPanel as MessagesPanelView binds it
        static readonly string[] MessengerPanel = { ": CanvasGroup, Button", "MessageBackImage/Text: Text", "MessageBackImage/HeaderText: Text",
            "MessageBackImage/ButtonsContainer", "ButtonsPool/Button: Button", "ButtonsPool/Button/Text: Text" };

        static string Label(GameObject arsenal, string path)
        {
            return arsenal.transform.Find("UpgradeItemPanel/Window/" + path).GetComponent<Text>().text;
        }

        // Makes the content of a scene's object, inactive until the caller activates it: a line per child,
        // "path: Type, Type" (types by name), as Host describes its prefabs.
        static GameObject Build(string name, params string[] lines)
        {
            var root = new GameObject(name);
            // Inactive before Build, so no component's Awake runs until the caller activates the
            // root.
            root.SetActive(false);
            return Host.Scenes.Build(root, lines);
        }
    }
}
