/*
 * Shot ray from origin to target at a time, with clientHitBoxType and clientHitMannequin that
 * match Command's hitBoxType and hitMannequinID.
 */
using BEPUutilities;
using Common.Game.Physics;

namespace Common.Game
{
    public struct ShotRay: ES.IComponent
    {
        [Size(3)]
        public HitBoxType clientHitBoxType;
        public ulong clientHitMannequin;
        public Vector3 origin;
        public Vector3 target;
        public int time;
    }
}
