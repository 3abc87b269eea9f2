namespace GameClient.Inventory.Clothes
{
    /// <summary>
    /// Part of the body that a piece of clothes covers (the skin object it replaces).
    /// </summary>
    public enum ClothesSlot
    {
        /// <summary>
        /// Members use default numbering from zero, so inserting one shifts the value of every
        /// later member.
        /// </summary>
        Head,
        Scalp,
        Neck,
        Torso,
        Shoulders,
        Upperarms,
        Forearms,
        Hands,
        Pelvis,
        Thighs,
        Highlegs,
        Calves,
        Toes
    }
}
