/*
 * Supplies material data for the store panel. It lists the first material of each upgrade chain
 * among ItemsManager's craft materials, and the player's material possessions with a nonzero
 * amount from the current profile. MaterialPossessions refreshes itself on first read, and
 * OnUserInfoRefresh rebuilds it later. FindMaterialPossession looks up a possession by Id through
 * a generic binary search.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using GameClient.Network;
using GameClient.Resources;

namespace GameClient.UI.MainMenu.Models.ArsenalWindow
{
	public sealed class StorePanelModel
	{
		List<CraftMaterial> materialFamiliesFirsts;

		public List<CraftMaterial> MaterialFamiliesFirsts
		{
			get
			{
				if (materialFamiliesFirsts == null)
				{
					materialFamiliesFirsts = new List<CraftMaterial>();
					Stack<ulong> usedItemIds = new Stack<ulong>();
					// Each material is walked down its WorseRelative links to the first member of
					// its chain. The stack records first Ids already added, so a chain of three
					// materials is listed once. A chain whose first member has no BetterRelative,
					// such as a lone material, is left out.
					foreach (var material in ItemsManager.Instance.CraftMaterials)
					{
						CraftMaterial firstInChain = FindFirstMaterialInChain(material);
						if (!usedItemIds.Contains(firstInChain.Id) && firstInChain.BetterRelative != null)
						{
							materialFamiliesFirsts.Add(firstInChain);
							usedItemIds.Push(firstInChain.Id);
						}
					}
				}
				return materialFamiliesFirsts;
			}
		}

		private List<MaterialPossession> materialPossessions = new List<MaterialPossession>();
		public List<MaterialPossession> MaterialPossessions
		{
			get
			{
				if (!wasItemsInited)
				{
					OnUserInfoRefresh();
				}
				return materialPossessions;
			}
		}

		private bool wasItemsInited = false;

		public CraftMaterial TargetItem;

		public void OnUserInfoRefresh()
		{
			wasItemsInited = true;
			materialPossessions.Clear();
			foreach (var material in LobbyNet.instance.CurrentProfile.MaterialPossessions)
			{
				// Materials with an amount of zero are left out of the possession list.
				if (material.Amount == 0)
				{
					continue;
				}
				materialPossessions.Add(material);
			}
		}

		public MaterialPossession FindMaterialPossession(ulong id)
		{
			return SearchItemInCollection<MaterialPossession>(id, MaterialPossessions);
		}

		/// <summary>
		/// Binary search that expects itemInfoCollection in ascending Id order. It returns null for
		/// an empty list or for an Id below the first entry or above the last. Otherwise it narrows
		/// begin and end until they meet, then checks that final index.
		/// </summary>
		private TItemInfo SearchItemInCollection<TItemInfo>(ulong itemId, List<TItemInfo> itemInfoCollection) where TItemInfo : BaseItemInfo
		{
			int endIndex = itemInfoCollection.Count - 1;
			int beginIndex = 0;
			int middleIndex = 0;
			if (itemInfoCollection.Count == 0)
			{
				return null;
			}
			if (itemInfoCollection[0].Id > itemId)
			{
				return null;
			}
			if (itemInfoCollection[itemInfoCollection.Count - 1].Id < itemId)
			{
				return null;
			}
			while (beginIndex < endIndex)
			{
				middleIndex = beginIndex + ((endIndex - beginIndex) / 2);
				if (itemId == itemInfoCollection[middleIndex].Id)
				{
					return itemInfoCollection[middleIndex];
				}
				else if (itemId < itemInfoCollection[middleIndex].Id)
				{
					endIndex = middleIndex;
				}
				else
				{
					beginIndex = middleIndex + 1;
				}
			}
			if (itemInfoCollection[endIndex].Id == itemId)
			{
				return itemInfoCollection[endIndex];
			}
			return null;
		}

		private CraftMaterial FindFirstMaterialInChain(CraftMaterial material)
		{
			CraftMaterial current;
			// Follows WorseRelative until a material has none; that material starts the chain.
			for(current = material; current.WorseRelative != null; current = current.WorseRelative)
			{
			}
			return current;
		}
	}
}
