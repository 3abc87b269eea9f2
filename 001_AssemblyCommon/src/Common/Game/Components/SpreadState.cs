/*
 * Weapon spread: current and target spread, an isAds flag and a rotation.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct SpreadState: ES.IComponent
    {
        public float currentSpread;
        public bool isAds;
        public Quaternion rotation;
        public float targetSpread;
    }
}
