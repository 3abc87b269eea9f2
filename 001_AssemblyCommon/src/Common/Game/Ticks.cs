using System;

namespace Common.Game
{
    // время матча в тиках (30 в секунду)
    public static class Ticks
    {
        public const int PerSecond = 30;

        public static int ToTicks(this float seconds)
        {
            return (int)Math.Round(seconds * PerSecond);
        }
    }
}
