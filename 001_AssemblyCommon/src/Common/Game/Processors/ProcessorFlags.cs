/*
 * Sides a processor can run on, as bits: CLIENT is 1, SERVER is 2, and ALL is 3 for both.
 */
using System;

namespace Common.Game
{
    [Flags]
    public enum ProcessorFlags
    {
        CLIENT = 1,
        SERVER = 2,
        ALL = CLIENT | SERVER,
    }
}
