/*
 * Kinds of weapon modification; the only value defined is Mod.
 */
namespace GameClient.Inventory.Weapons
{
    public enum WeaponModType
    {
        Mod
    }
}
