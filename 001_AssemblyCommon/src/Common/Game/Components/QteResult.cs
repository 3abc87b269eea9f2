/*
 * QTE result: attacker position and endTime.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct QteResult: ES.IComponent
    {
        public Vector3 attackerPos;
        [Size(24)]
        public int endTime;
    }
}
