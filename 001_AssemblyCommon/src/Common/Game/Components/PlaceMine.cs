/*
 * Mine placement data: owner, item, position, activation time, explosion delay, detectionRangeSq,
 * and the damage values at the minimum and maximum distances.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct PlaceMine: ES.IComponent
    {
        public int activationTime;
        public float detectionRangeSq;
        public int explosionDelay;
        public ulong item;
        public float maxDamage;
        public float maxDamageDistance;
        public float minDamage;
        public float minDamageDistance;
        public ulong owner;
        public Vector3 position;
    }
}
