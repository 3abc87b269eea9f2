/*
 * Exposes AwardManager's level-up awards not yet shown, grouped under int keys. The dictionary is
 * taken once, when the model is built.
 */
using System.Collections.Generic;
using GameClient.Resources;
using GameClient.Managers;

namespace GameClient.UI.MainMenu.Models
{
	public class RewardPanelModel
	{
		public RewardPanelModel()
		{
			NotShownLevelUpAward = new Dictionary<int, List<ItemPossession>>();
			NotShownLevelUpAward = AwardManager.Instance.NotShownLevelUpAward;
		}

		public Dictionary<int, List<ItemPossession>> NotShownLevelUpAward
		{
			get;
			private set;
		}
	}
}
