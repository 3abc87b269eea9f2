/*
 * Groups the arsenal window's sub-models (weapons, consumables, clothes, upgrades, store and
 * leased items), each created along with this object and shared through public fields.
 */
namespace GameClient.UI.MainMenu.Models.ArsenalWindow
{
    public class ArsenalPanelModel
    {
        public WeaponListModel WeaponsListModel = new WeaponListModel();
        public ConsumablesModel ConsumablesModel = new ConsumablesModel();
        public ClothesPanelModel ClothesPanelModel = new ClothesPanelModel();
        public UpgradesWindowModel UpgradesWindowModel = new UpgradesWindowModel();
        public StorePanelModel StorePanelModel = new StorePanelModel();
        public LeaseItemsListModel LeaseItemsListModel = new LeaseItemsListModel();
    }
}
