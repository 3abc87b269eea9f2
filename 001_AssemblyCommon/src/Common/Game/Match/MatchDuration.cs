namespace Common.Game
{
    public static class MatchDuration
    {
        // длительность тика матча (30 Гц)
        public const int TicksPerSecond = 30;

        public static int ToTicks(this float seconds)
        {
            return (int)(seconds * TicksPerSecond);
        }
    }
}
