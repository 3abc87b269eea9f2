/*
 * Team component holding a single int mask.
 */
namespace Common.Game
{
    public struct Team: ES.IComponent
    {
        public int mask;
    }
}
