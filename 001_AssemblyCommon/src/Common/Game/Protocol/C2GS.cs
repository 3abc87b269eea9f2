/*
 * Messages sent from client to game server. Protocol numbers them by position in its c2gs list,
 * and Message itself is in that list. Adding, removing or reordering classes therefore shifts the
 * kind of every later one, and field names and types also feed the protocol version hash.
 */
namespace Common.Game.Protocol
{
    public static class C2GS
    {
        public class Message
        {
        }

        public class Ping: Message
        {
            public long timestamp;
        }

        public class Hello: Message
        {
            public uint version;
        }

        public class Acknowledge: Message
        {
            public int achievementVersion;
            public int cardsVersion;
            public int itemsVersion;
            public int lastStateTime;
            public int matchResultVersion;
            public int physicsVersion;
            public int profileVersion;
        }

        public class Command: Message
        {
            /// <summary>
            /// Command is the only message in C2GS whose fields carry Size attributes.
            /// </summary>
            [Size(24)]
            public int lastStateTime;
            [Size(7)]
            public int leadTime;
            [Size(6)]
            public uint length;
            [Size(6)]
            public uint lerpTime;
            [Size(24)]
            public int localTime;
        }

        public class PerfReport: Message
        {
            public uint endTime;
            public long pingTime;
            public uint startTime;
        }
    }
}
