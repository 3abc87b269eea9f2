/*
 * Explosion effect component: a position and an expireTime.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct ExplosionEffect: ES.IComponent
    {
        [Size(24)]
        public int expireTime;
        public Vector3 position;
    }
}
