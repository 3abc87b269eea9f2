/*
 * Item categories, with HasNotCategory first as the default value, zero.
 */
namespace GameClient.UI.MainMenu
{
    public enum ItemCategory
    {
        HasNotCategory,
        PrimaryWeapon,
        SecondaryWeapon,
        Armor,
        Consumables,
        CraftMaterial,
        Chest
    }
}
