namespace GameClient.Inventory.Items
{
    /// <summary>
    /// The type of a hands item animation clip.
    /// </summary>
    public enum ItemAnimationClipType
    {
        /// <summary>
        /// Values double as array indices in HandsItemSkeletonLoader, so keep them contiguous from
        /// zero.
        /// </summary>
        Knife,
        Grenade
    }
}
