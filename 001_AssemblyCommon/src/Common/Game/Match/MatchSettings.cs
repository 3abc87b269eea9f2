/*
 * Per-match phase durations as floats and a minimum avatar count, kept as one component.
 */
namespace Common.Game
{
    public struct MatchSettings: ES.IComponent
    {
        public float closingDuration;
        public float freezeDuration;
        public float matchDuration;
        public int mimimumAvatarsToStart;
    }
}
