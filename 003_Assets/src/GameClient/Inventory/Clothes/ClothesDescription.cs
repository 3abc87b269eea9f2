using System;
namespace GameClient.Inventory.Clothes
{
    /// <summary>
    /// Class that contains information about a piece of clothes.
    /// </summary>
    public class ClothesDescription
    {
        /// <summary>
        /// Types listed together with this class, so that a serializer handed this list also knows
        /// the slot enum.
        /// </summary>
        public static readonly Type[] ExtraTypes = new Type[]
            {
                typeof (ClothesDescription),
                typeof (ClothesSlot)
            };

        public string clothesModel = "";

        /// <summary>
        /// Defaults to an empty array rather than null, so a description with no hidden slots can
        /// be iterated without a null check.
        /// </summary>
        public ClothesSlot[] hiddenSlots = new ClothesSlot[]{};
    }
}
