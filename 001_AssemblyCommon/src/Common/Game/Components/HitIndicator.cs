/*
 * Hit indicator naming the shooting avatar, with a createdTime.
 */
namespace Common.Game
{
    public struct HitIndicator: ES.IComponent
    {
        [Size(24)]
        public int createdTime;
        [ES.Constraints.Refer("avatar")]
        public ulong shooter;
    }
}
