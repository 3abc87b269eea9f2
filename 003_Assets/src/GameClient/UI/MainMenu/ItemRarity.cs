/*
 * Declares an enum with no named values.
 */
namespace GameClient.UI.MainMenu
{
    public enum ItemRarity
    {
    }
}
