/*
 * Beacon placement data holding one position.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct PlaceBeacon: ES.IComponent
    {
        public Vector3 position;
    }
}
