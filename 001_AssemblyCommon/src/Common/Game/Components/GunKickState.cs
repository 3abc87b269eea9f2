/*
 * Gun kick state: bullet count, kick position and velocity vectors, and a rotation.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct GunKickState: ES.IComponent
    {
        public int bullets;
        public Vector2 gunKickPos;
        public Vector2 gunKickV;
        public Quaternion rotation;
    }
}
