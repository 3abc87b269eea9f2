/*
 * QTE fight: attacker id, attacker and victim positions, endTime and updateTime.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct QteFight: ES.IComponent
    {
        public ulong attacker;
        public Vector3 attackerPos;
        [Size(24)]
        public int endTime;
        [Size(24)]
        public int updateTime;
        public Vector3 victimPos;
    }
}
