/*
 * The current MatchMode together with matchModeSwitchTime, an int marked Size(24).
 */
namespace Common.Game
{
    public struct MatchState: ES.IComponent
    {
        public MatchMode matchMode;
        [Size(24)]
        public int matchModeSwitchTime;
    }
}
