/*
 * Three card ids for aim, body and movement, each under a Refer("cardsToUse") constraint.
 */
namespace Common.Game
{
    public struct CharacterStateCards: ES.IComponent
    {
        [ES.Constraints.Refer("cardsToUse")]
        public ulong aimCardInUse;
        [ES.Constraints.Refer("cardsToUse")]
        public ulong bodyCardInUse;
        [ES.Constraints.Refer("cardsToUse")]
        public ulong moveCardInUse;
    }
}
