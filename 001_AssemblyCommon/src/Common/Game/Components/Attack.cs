/*
 * Attack record linking attacker and victim ids with a time.
 */
namespace Common.Game
{
    public struct Attack: ES.IComponent
    {
        public ulong attacker;
        [Size(24)]
        public int time;
        public ulong victim;
    }
}
