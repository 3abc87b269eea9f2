/*
 * Shot event: shooter id and tick.
 */
namespace Common.Game
{
    public struct Shot: ES.IComponent
    {
        public ulong shooter;
        public int tick;
    }
}
