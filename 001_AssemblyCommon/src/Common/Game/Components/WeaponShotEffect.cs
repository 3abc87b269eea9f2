/*
 * Shot effect: the shooting avatar id and the time.
 */
namespace Common.Game
{
    public struct WeaponShotEffect: ES.IComponent
    {
        [ES.Constraints.Refer("avatar")]
        public ulong shooter;
        [Size(24)]
        public int time;
    }
}
