/*
 * Plain state holders for the craft panel. CraftPanelModel owns the available-items model and the
 * chosen-item panel, which in turn owns the recipe choice. RefreshUserInfo forwards only to
 * AvailableItemsModel.GetAvailableItems.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameClient.UI.MainMenu.Models.CraftWindowModel
{
	public class AvailableItemsModel
	{
		public List<EquipItemPossession> AvailableItems = new List<EquipItemPossession>();
		public void GetAvailableItems()
		{
		}
	}
	public class ChoosedItemPanelModel
	{
		public EquipItemPossession ChoosedItem;
		public bool isOpened;
		public RecipesModel RecipesModel = new RecipesModel();
	}
	public class RecipesModel
	{
		public Recipe ChosedRecipe;
	}
	public class CraftPanelModel
	{
		public AvailableItemsModel AvailableItemsModel = new AvailableItemsModel();
		public ChoosedItemPanelModel ChoosedItemPanelModel = new ChoosedItemPanelModel();
		public void RefreshUserInfo()
		{
			AvailableItemsModel.GetAvailableItems();
		}

	}
}
