/*
 * Card component pairing a card id with a characterSheet id.
 */
namespace Common.Game
{
    public struct CardToUse: ES.IComponent
    {
        public ulong card;
        [ES.Constraints.Refer("characterSheet")]
        public ulong characterSheet;
    }
}
