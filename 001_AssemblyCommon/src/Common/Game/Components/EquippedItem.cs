/*
 * Item equipped on an avatar in an EquipmentSlot, with Refer constraints on the avatar and the
 * item.
 */
namespace Common.Game
{
    public struct EquippedItem: ES.IComponent
    {
        [ES.Constraints.Refer("avatar")]
        public ulong avatar;
        [ES.Constraints.Refer("items", "item")]
        public ulong item;
        public EquipmentSlot slot;
    }
}
