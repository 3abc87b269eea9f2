/*
 * Messages sent from game server to client. Unlike in C2GS, the base Message here has fields, and
 * every message derives from it. GetFields returns inherited public fields, so these base fields
 * enter the version hash input of each message, and changing one changes the version. Several
 * messages add no fields of their own.
 */
namespace Common.Game.Protocol
{
    public static class GS2C
    {
        public class Message
        {
            /// <summary>
            /// Fields inherited by every GS2C message: packetsReceived and packetsSent are uints
            /// marked Size(24), and fragment and totalFragments are bytes.
            /// </summary>
            public int ackVersion;
            public byte fragment;
            [Size(24)]
            public uint packetsReceived;
            [Size(24)]
            public uint packetsSent;
            public int tablesVersion;
            public byte totalFragments;
        }

        public class Ping: Message
        {
            public long timestamp;
        }

        public class MatchDoesNotExist: Message
        {
        }

        public class FullState: Message
        {
            public bool debugPause;
            [Size(24)]
            public int gameTime;
            [Size(24)]
            public int lastAcceptedCommandTime;
            public int lateCommandsCount;
            public int profilesVersion;
        }

        public class Profiles: Message
        {
        }

        public class PhysicsDesc: Message
        {
        }

        public class Items: Message
        {
        }

        public class Cards: Message
        {
        }

        public class MatchState: Message
        {
        }

        public class MatchResult: Message
        {
        }

        public class PendingAchievements: Message
        {
        }

        public class PerfReport: Message
        {
            public long pingTime;
            public uint sinceTime;
        }
    }
}
