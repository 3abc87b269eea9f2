namespace GameClient
{
	// маски слоёв для лучей: земля (мир) и тела игроков
	public enum PhysicsLayers
	{
		/// <summary>
		/// Each value is a single-bit mask built from a layer index, so values can be OR-combined.
		/// </summary>
		Ground = 1 << Layer.Default,
		RigidbodiesOfPlayers = 1 << GameLayers.AvatarFPLayer,
	}
}
