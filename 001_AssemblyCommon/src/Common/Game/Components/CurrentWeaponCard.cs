/*
 * A weapon id together with two card ids for it, weaponCardInUse and weaponStateCardInUse.
 */
namespace Common.Game
{
    public struct CurrentWeaponCard: ES.IComponent
    {
        [ES.Constraints.Refer("weapon")]
        public ulong weapon;
        [ES.Constraints.Refer("cardsToUse")]
        public ulong weaponCardInUse;
        [ES.Constraints.Refer("cardsToUse")]
        public ulong weaponStateCardInUse;
    }
}
