namespace GameClient.Resources
{
	/// <summary>
	/// Format of a resource: the second folder of its server url (lower case) and its file extension.
	/// </summary>
	public enum ResourceFormat
	{
		/// <summary>
		/// Members take values from their order, so inserting one shifts the values after it.
		/// </summary>
		Model,
		Animation,
		AnimationClip,
		Skeleton,
		ParticlesEffect,
		Gui,
		Texture,
		Sound,
		Description,
		Png
	}
}
