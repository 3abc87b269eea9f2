/*
 * Holds the possession being upgraded and this panel's own chests model.
 */
using Common;
using GameClient.Network;

namespace GameClient.UI.MainMenu.Models
{
	public class MaterialsUpgradePanelModel
	{
		public EquipItemPossession TargetItem;
		public ChestsPanelModel ChestsPanelModel = new ChestsPanelModel();
	}
}
