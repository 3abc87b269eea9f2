/*
 * Match loss component carrying one int reward.
 */
namespace Common.Game
{
    public struct MatchLose: ES.IComponent
    {
        public int reward;
    }
}
