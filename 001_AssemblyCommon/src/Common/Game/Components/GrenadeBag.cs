/*
 * Grenade count held as a single int amount.
 */
namespace Common.Game
{
    public struct GrenadeBag: ES.IComponent
    {
        public int amount;
    }
}
