/*
 * Value-type struct that holds one unsigned 64-bit field, card.
 */
namespace Common.Game
{
    public struct CharacterSheet: ES.IComponent
    {
        public ulong card;
    }
}
