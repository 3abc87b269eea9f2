/*
 * Holds the owned item that the upgrades window is working on.
 */
namespace GameClient.UI.MainMenu.Models.ArsenalWindow
{
    public class UpgradesWindowModel
    {
        public EquipItemPossession CurrentItem;
    }
}
