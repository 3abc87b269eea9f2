/*
 * One damage event. It names who dealt it and who took it at entity, avatar and client level, and
 * holds weapon and item ids, absolute and relative amounts, armour penetration, health values and
 * the hit box struck.
 */
using Common.Game.Physics;

namespace Common.Game
{
    public struct Damage: ES.IComponent
    {
        public enum DamageMode
        {
        }

        public enum DamageType
        {
            /// <summary>
            /// Corpse and DeathLog store these same values, so reordering the members changes what
            /// their existing rows mean.
            /// </summary>
            QTE,
            QTE_knife,
            Grenade,
            Propagation
        }

        public int absoluteDamage;
        public float armourPenetration;
        public ulong attacker;
        public ulong attackerAvatar;
        public ulong attackerClient;
        [Size(2)]
        public Damage.DamageMode dmgMode;
        [Size(3)]
        public Damage.DamageType dmgType;
        public int healthAmount;
        public int healthPercent;
        [Size(3)]
        public HitBoxType hitBoxType;
        public ulong itemId;
        public float relativeDamage;
        public ulong victim;
        public ulong victimAvatar;
        public ulong weapon;
    }
}
