/*
 * Waypoint component holding a single position vector.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct WayPoint: ES.IComponent
    {
        public Vector3 position;
    }
}
