namespace GameClient
{
	// слои игры: мир и аватары от первого лица (их хитбоксы - слой 12)
	public static class GameLayers
	{
		/// <summary>
		/// Same value as Layer.Default, kept as a const for use in const contexts.
		/// </summary>
		public const int DefaultLayer = (int)Layer.Default;
		public const int AvatarFPLayer = 9;
	}
}
