/*
 * Corpse component holding a deathTime and a DamageType.
 */
namespace Common.Game
{
    public struct Corpse: ES.IComponent
    {
        [Size(24)]
        public int deathTime;
        [Size(3)]
        public Damage.DamageType dmgType;
    }
}
