using Common.Game;

namespace GameClient.Managers.Game
{
    /// <summary>
    /// Показывает в руках локального аватара текущее оружие: следит за currentWeapon и changingWeapon.
    /// </summary>
    public class WeaponChangeManager : Manager
    {
        public ulong currentWeaponId;
        public bool weaponHidden;

        public WeaponChangeManager(GameMatch gameMatch, ES.QueryExecutor queryExecutor) : base(gameMatch)
        {
            name = "WeaponChangeManager";
        }

        public override void FrameUpdate()
        {
            var tables = gameMatch.gamestate.tables;
            var currentWeapon = new CurrentWeapon();
            if (!tables.currentWeapon.TryGetCopy(gameMatch.localAvatarID, ref currentWeapon))
                return;

            var changingWeapon = new ChangingWeapon();
            tables.changingWeapon.TryGetCopy(currentWeapon.weapon, ref changingWeapon);
            var hidden = changingWeapon.state == ChangingWeapon.State.Hide;
            if (currentWeapon.weapon == currentWeaponId && hidden == weaponHidden)
                return;

            currentWeaponId = currentWeapon.weapon;
            weaponHidden = hidden;
            gameMatch.GetManager<AvatarManager>().SetLocalAvatarCurrentWeapon(currentWeaponId, weaponHidden);
        }
    }
}
