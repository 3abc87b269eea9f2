namespace GameClient
{
	// слои объектов сцены
	public enum Layer
	{
		/// <summary>
		/// Values are Unity layer indices, 0 to 31; keep them matching project layers.
		/// </summary>
		Default = 0,
		CullShadows = 8,
	}
}
