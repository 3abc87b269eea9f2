/*
 * Explosion data: culprit avatar and client, item id, position, and the damage values at the
 * minimum and maximum distances. Unlike the other components it is a class, so assigning it passes
 * a reference to one shared object.
 */
using BEPUutilities;

namespace Common.Game
{
    public class Explosion: ES.IComponent
    {
        public ulong culpritAvatar;
        public ulong culpritClient;
        public ulong itemId;
        public float maxDamage;
        public float maxDamageDistance;
        public float minDamage;
        public float minDamageDistance;
        public Vector3 position;
    }
}
