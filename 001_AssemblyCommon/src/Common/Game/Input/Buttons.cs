/*
 * Bit flags for the buttons in one input sample, with one bit each from Forward at bit 0 to
 * RESPAWN at bit 14; None is 0, and buttons combine by bitwise OR.
 */
using System;

namespace Common.Game.Input
{
    [Flags]
    public enum Buttons : uint
    {
        None = 0,
        Forward = 1 << 0,
        Back = 1 << 1,
        Left = 1 << 2,
        Right = 1 << 3,
        Fast = 1 << 4,
        Aim = 1 << 5,
        Jump = 1 << 6,
        Knife = 1 << 7,
        Reload = 1 << 8,
        Grenade = 1 << 9,
        Activate = 1 << 10,
        Fire1 = 1 << 11,
        Leave = 1 << 12,
        Qte = 1 << 13,
        RESPAWN = 1 << 14,
    }
}
