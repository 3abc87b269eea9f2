using System;
using System.Linq;
using Common;
using GameClient.Managers;
using GameClient.Network;
using GameClient.Storage;
using GameClient.UI.MainMenu;
using Xunit;

namespace Tests.ClientJobs
{
    // Not built yet: about one run in six the lobby client loses the MatchAward that the lobby pushes when the match
    // ends, and the replies after it (the profile request below never gets its answer). See the report of issue 5.
    public partial class StartedClientTests
    {
        // Job: repair a weapon worn in a match. The game server ends the match; here the test ends it.
        [Fact]
        public void WeaponWornInAMatchRepaired()
        {
            string map = null;
            LobbyNet.instance.Play("", m => map = m, () => map = "");
            Assert.True(client.Run(() => map != null, 5));
            Assert.True(client.lobby.MatchEnded(client.UserId, LobbyNet.instance.CurrentMatchId, true, null));
            Await(done => LobbyNet.instance.RequestProfile(done));
            var weapons = Model.ArsenalPanelModel.WeaponsListModel;
            weapons.UpdatePossessedWeapons();
            var weapon = weapons.EquippedWeapon;
            Assert.True(weapon.Health < 100);

            bool? repaired = null;
            LobbyNet.instance.RequestRepairPossession(weapon.PossessionId, ok => repaired = ok);
            Assert.True(client.Run(() => repaired != null, 5));
            Assert.True(repaired);
            Await(done => LobbyNet.instance.RequestProfile(done));
            Assert.Equal(100, weapon.Health);
        }
    }
}
