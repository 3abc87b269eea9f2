namespace GameClient.Inventory.Weapons
{
    /// <summary>
    /// The type of a weapon animation clip.
    /// </summary>
    public enum WeaponAnimationClipType
    {
    }
}
