namespace GameClient
{
	// слой оружия от первого лица (его рисует камера оружия)
	public static class LayersController
	{
		/// <summary>
		/// Unity layer index; keep equal to the layer the weapon camera renders.
		/// </summary>
		public const int Weapon = 10;
	}
}
