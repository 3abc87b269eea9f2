/*
 * Component holding a kill count as a single int, kills.
 */
namespace Common.Game
{
    public struct CommonKillCount: ES.IComponent
    {
        public int kills;
    }
}
