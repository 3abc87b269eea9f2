/*
 * Ammo in the clip and in the inventory, each marked Size(10).
 */
namespace Common.Game
{
    public struct WeaponAmmo: ES.IComponent
    {
        [Size(10)]
        public uint ammoInClip;
        [Size(10)]
        public uint ammoInInventory;
    }
}
