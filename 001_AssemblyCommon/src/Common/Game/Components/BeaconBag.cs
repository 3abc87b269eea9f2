/*
 * Beacon count held as a single int amount.
 */
namespace Common.Game
{
    public struct BeaconBag: ES.IComponent
    {
        public int amount;
    }
}
