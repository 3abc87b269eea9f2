/*
 * Mine count held as a single int amount.
 */
namespace Common.Game
{
    public struct MineBag: ES.IComponent
    {
        public int amount;
    }
}
