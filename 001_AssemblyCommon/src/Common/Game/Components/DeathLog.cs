/*
 * Death record with the killer's and the victim's avatar, client and user ids, the weapon, the
 * damage type, a headShot flag and a createdTime.
 */
namespace Common.Game
{
    public struct DeathLog: ES.IComponent
    {
        [Size(24)]
        public int createdTime;
        [Size(3)]
        public Damage.DamageType dmgType;
        public bool headShot;
        public ulong killerAvatarId;
        public ulong killerClientId;
        public ulong killerUserId;
        public ulong victimAvatarId;
        public ulong victimClientId;
        public ulong victimUserId;
        public ulong weapon;
    }
}
