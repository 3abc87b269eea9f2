using GameClient.Managers;
using GameClient.Network;
using Xunit;

namespace Tests.ClientJobs
{
    // Not built yet: run first after the start (alone or first in its class), this test fails about one run in four:
    // a lobby request of the client (the first GetProfile, ToBattle, or the profile fetch after the pushed MatchAward)
    // stays unanswered for the 5 seconds the test waits, though the lobby stand-in logs the request. Not explained yet.
    public partial class StartedClientTests
    {
        // Job: repair a weapon worn in a match. The game server ends the match; here the test ends it, and the lobby
        // pushes MatchAward, on which the client fetches its profile and AwardManager keeps the award.
        [Fact]
        public void WeaponWornInAMatchRepaired()
        {
            Await(done => LobbyNet.instance.RequestProfile(done));
            string map = null;
            LobbyNet.instance.Play("", m => map = m, () => map = "");
            Assert.True(client.Run(() => map != null, 5));
            Assert.True(client.lobby.MatchEnded(client.UserId, LobbyNet.instance.CurrentMatchId, true, null));
            Assert.True(client.Run(() => AwardManager.Instance.NotShownMatchAward.ContainsKey(LobbyNet.instance.CurrentMatchId), 5));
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
