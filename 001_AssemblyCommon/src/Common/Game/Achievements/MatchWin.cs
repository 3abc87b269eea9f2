/*
 * Match win component carrying one int reward.
 */
namespace Common.Game
{
    public struct MatchWin: ES.IComponent
    {
        public int reward;
    }
}
