/*
 * Gun ray per avatar. GameState's barrel processor fills gunDirection, gunHeight and gunPosition
 * and leaves observeTime and the prev fields at their defaults.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct BarrelDirection: ES.IComponent
    {
        public Vector3 gunDirection;
        public float gunHeight;
        public Vector3 gunPosition;
        [Size(24)]
        public int observeTime;
        public Vector3 prevGunDirection;
        public Vector3 prevGunPosition;
    }
}
