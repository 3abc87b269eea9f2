/*
 * Current and maximum ap and hp values, each marked Size(11), plus a lastDamageTime.
 */
namespace Common.Game
{
    public struct Health: ES.IComponent
    {
        [Size(11)]
        public int ap;
        [Size(11)]
        public int hp;
        [Size(24)]
        public int lastDamageTime;
        [Size(11)]
        public int maxAp;
        [Size(11)]
        public int maxHp;
    }
}
