namespace GameClient.Resources
{
	/// <summary>
	/// Type of a resource: the first folder of its server url (lower case).
	/// </summary>
	public enum ResourceType
	{
		General,
		Weapon,
		WeaponMod,
		WeaponLight,
		Hands,
		HandsItem,
		Skin,
		Clothes,
		Armor,
		Consumables,
		/// <summary>
		/// Singular and plural names are separate values, each matching its own url folder.
		/// </summary>
		Material,
		Materials,
		Chest,
		Chests,
		ChestImages,
		Icon,
		Extract,
		Camera
	}
}
