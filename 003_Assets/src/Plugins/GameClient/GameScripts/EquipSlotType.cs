using Common;

namespace GameClient
{
    public static class EquipSlotType
    {
        public const EquipmentSlot Grenade = EquipmentSlot.ActiveConsumable0;
    }
}
