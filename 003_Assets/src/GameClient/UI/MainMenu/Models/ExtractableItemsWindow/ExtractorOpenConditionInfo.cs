namespace GameClient.UI.MainMenu.Models.ExtractableItemsWindow
{
	/// <summary>
	/// Условие открытия слота экстрактора: уровень игрока или цена.
	/// </summary>
	public struct ExtractorOpenConditionInfo
	{
		/// <summary>
		/// Level that opens the slot; the other fields describe the purchase.
		/// </summary>
		public int level;
		public int hardCurrency;
		public int softCurrency;
		public ulong priceId;
	}
}
