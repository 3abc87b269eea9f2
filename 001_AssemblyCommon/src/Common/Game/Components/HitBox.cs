/*
 * Hit box on a victim: a description id, a time and an observeTime.
 */
namespace Common.Game
{
    public struct HitBox: ES.IComponent
    {
        public ulong hitBoxDesc;
        public int observeTime;
        public int time;
        public ulong victim;
    }
}
