/*
 * Component naming a suicider id; AchievementTables stores self-kills as SelfKill rows, not this
 * type.
 */
namespace Common.Game
{
    public struct Suicide: ES.IComponent
    {
        public ulong suicider;
    }
}
