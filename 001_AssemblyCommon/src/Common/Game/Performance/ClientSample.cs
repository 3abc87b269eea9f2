/*
 * Client performance sample component. Every field carries a Size attribute, from Size(7) on
 * gsLead to Size(24) on realTime, with the memory figures at Size(14).
 */
namespace Common.Game.Performance
{
    public struct ClientSample: ES.IComponent
    {
        [Size(7)]
        public int gsLead;
        [Size(20)]
        public int lastRecevied;
        [Size(24)]
        public long realTime;
        [Size(14)]
        public uint reservedMemoryMB;
        [Size(20)]
        public int time;
        [Size(14)]
        public uint unusedMemoryMB;
        [Size(14)]
        public uint usedMemoryMB;
    }
}
