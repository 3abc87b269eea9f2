/*
 * Shows the inventory ammo of the local avatar's current weapon on the HUD. Init must run once
 * before any Update. It prepares a query that goes from an avatar id to its CurrentWeapon, then
 * through currentWeapon.weapon to that weapon's WeaponAmmo row. The resulting delegate is kept in
 * a static field shared by every instance, and each Update runs it for its own instance.
 */
using ES;
using Common.Game;

namespace GameClient.UI.HUD.WeaponAmmo
{
    public class WeaponAmmoInInventory : WeaponAmmoInfo
    {
        /// <summary>
        /// Null until Init runs.
        /// </summary>
        private static System.Action<WeaponAmmoInfo> UpdateAmmoInInventoryText;

        public static void Init(QueryExecutor queryExecutor)
        {
            UpdateAmmoInInventoryText = MakeProcessorUpdateAmmoInInventoryText(queryExecutor);
        }

        private static System.Action<WeaponAmmoInfo> MakeProcessorUpdateAmmoInInventoryText(QueryExecutor queryExecutor)
        {
            var query = new Query()
                .Join<IdTables>().Components<EmptyIdComponent>(ts => ts.ids)
                .Join<GameStateTables>()        .Components(ts => ts.currentWeapon)
                .Join<GameStateTables>(ts => ts.currentWeapon, c => c.weapon).Components(ts => ts.weaponAmmo);

            var preparedQuery = query.Prepare(queryExecutor);

            return self =>
            {
                // With no local avatar, the text is left unchanged.
                if (GameMatch.instance.localAvatarID == 0)
                    return;

                var gameState = GameMatch.instance.gamestate.tables;

                var found = false;

                // helperIdList is shared scratch state on GameMatch, refilled with only the local
                // avatar id before each query.
                GameMatch.instance.helperIdList.ids.Clear();
                GameMatch.instance.helperIdList.ids.Add(GameMatch.instance.localAvatarID);

                preparedQuery.Exec(GameMatch.instance.helperIdList, gameState, gameState, 
                    (ulong tmpId, ref EmptyIdComponent tmp, ulong currentWeaponId, ref CurrentWeapon currentWeapon, 
                        ulong ammoId, ref Common.Game.WeaponAmmo ammo) =>
                    {
                        self.UpdateAmmoText(ammo.ammoInInventory);
                        found = true;
                    });

                // "---" is shown when the avatar has no current weapon, or that weapon has no ammo
                // row.
                if (!found)
                {
                    self.UpdateAmmoText("---");
                }
            };
        }

        private void Update()
        {
            UpdateAmmoInInventoryText(this);
        }
  }
}
