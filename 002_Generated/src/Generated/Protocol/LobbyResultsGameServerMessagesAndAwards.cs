/*
 * Serializes lobby-to-client results, client and game-server protocol messages, a per-sample
 * client performance record and match award records to and from a BitPacker bit stream. Each type
 * has a DoCPack that writes its fields and a DoCUnpack that reads them back into the same object,
 * or into the caller's variable for the ref overloads. A reader recovers values only if it calls
 * the matching unpack with the same field order and bit widths the writer used, so the two methods
 * of a pair must change together. In every method here the fields go in alphabetical order of
 * their names. Several types write and read no bits at all.
 */
using Common;
using Common.Game;
using Common.Game.Performance;
using Common.Game.Protocol;
using Common.Lobby.Protocol;

public static partial class ILGenerated
{
    /// <summary>
    /// The 64-bit width matches the UInt64 type, so every messageId value fits and comes back
    /// unchanged.
    /// </summary>
    public static void DoCPack(L2C.ToMainMenuResult a, BitPacker b)
    {
        b.PackUInt64(a.messageId, 0x40);
    }

    /// <summary>
    /// Must consume exactly the 64 bits DoCPack wrote, or every field that follows in the same
    /// stream is read from the wrong offset.
    /// </summary>
    public static void DoCUnpack(L2C.ToMainMenuResult a, BitPacker b)
    {
        a.messageId = b.UnpackUInt64(0x40);
    }

    /// <summary>
    /// Writes three 64-bit ids, 192 bits in all, with messageId last because of the name ordering
    /// rather than first.
    /// </summary>
    public static void DoCPack(L2C.MatchAward a, BitPacker b)
    {
        b.PackUInt64(a.leagueAwardActiveExtractor, 0x40);
        b.PackUInt64(a.matchId, 0x40);
        b.PackUInt64(a.messageId, 0x40);
    }

    public static void DoCUnpack(L2C.MatchAward a, BitPacker b)
    {
        a.leagueAwardActiveExtractor = b.UnpackUInt64(0x40);
        a.matchId = b.UnpackUInt64(0x40);
        a.messageId = b.UnpackUInt64(0x40);
    }

    /// <summary>
    /// Writes 64 + 64 + 1 = 129 bits: two ids and a one-bit result.
    /// </summary>
    public static void DoCPack(L2C.EquipResult a, BitPacker b)
    {
        b.PackUInt64(a.equippedId, 0x40);
        b.PackUInt64(a.messageId, 0x40);
        // The enum goes out as its numeric value in a single bit, so only results numbered 0 or 1
        // survive the round trip.
        b.PackUInt32((uint) a.result, 1);
    }

    public static void DoCUnpack(L2C.EquipResult a, BitPacker b)
    {
        a.equippedId = b.UnpackUInt64(0x40);
        a.messageId = b.UnpackUInt64(0x40);
        // The bit read back is cast to L2C.TransactionResult.Result; UnequipResult below uses this
        // same enum type and width.
        a.result = (L2C.TransactionResult.Result) b.UnpackUInt32(1);
    }

    public static void DoCPack(L2C.UnequipResult a, BitPacker b)
    {
        b.PackUInt64(a.messageId, 0x40);
        b.PackUInt32((uint) a.result, 1);
    }

    public static void DoCUnpack(L2C.UnequipResult a, BitPacker b)
    {
        a.messageId = b.UnpackUInt64(0x40);
        // Same one-bit TransactionResult encoding as EquipResult, without an equipped id in front.
        a.result = (L2C.TransactionResult.Result) b.UnpackUInt32(1);
    }

    /// <summary>
    /// The interface has no fields to carry, so this pair moves zero bits and leaves the stream
    /// position untouched.
    /// </summary>
    public static void DoCPack(ref L2C.IBuyOperationResult a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref L2C.IBuyOperationResult a, BitPacker b)
    {
    }

    public static void DoCPack(L2C.BuyBundleResult a, BitPacker b)
    {
        b.PackUInt64(a.messageId, 0x40);
        // One bit, so a BuyBundleResult.Result value must be 0 or 1 to come back intact.
        b.PackUInt32((uint) a.result, 1);
    }

    public static void DoCUnpack(L2C.BuyBundleResult a, BitPacker b)
    {
        a.messageId = b.UnpackUInt64(0x40);
        // Casts to BuyBundleResult's own Result enum rather than the shared TransactionResult.
        a.result = (L2C.BuyBundleResult.Result) b.UnpackUInt32(1);
    }

    public static void DoCPack(L2C.TakeExtractedContentResult a, BitPacker b)
    {
        b.PackUInt64(a.messageId, 0x40);
        // Same 64-bit id plus one-bit result layout as BuyBundleResult, with its own enum type on
        // unpack.
        b.PackUInt32((uint) a.result, 1);
    }

    public static void DoCUnpack(L2C.TakeExtractedContentResult a, BitPacker b)
    {
        a.messageId = b.UnpackUInt64(0x40);
        a.result = (L2C.TakeExtractedContentResult.Result) b.UnpackUInt32(1);
    }

    public static void DoCPack(L2C.PurchaseGoogleResult a, BitPacker b)
    {
        b.PackUInt64(a.messageId, 0x40);
        // This result gets two bits, so enum values 0 through 3 round-trip, e.g. a value of 3 is
        // written as binary 11.
        b.PackUInt32((uint) a.result, 2);
    }

    public static void DoCUnpack(L2C.PurchaseGoogleResult a, BitPacker b)
    {
        a.messageId = b.UnpackUInt64(0x40);
        a.result = (L2C.PurchaseGoogleResult.Result) b.UnpackUInt32(2);
    }

    public static void DoCPack(L2C.RepairPossessionResult a, BitPacker b)
    {
        b.PackUInt64(a.messageId, 0x40);
        // The bool is turned into 1 for true and 0 for false and written as one bit.
        b.PackByte(a.success ? ((byte) 1) : ((byte) 0), 1);
    }

    public static void DoCUnpack(L2C.RepairPossessionResult a, BitPacker b)
    {
        a.messageId = b.UnpackUInt64(0x40);
        // Any nonzero value read back becomes true; with a one-bit field that can only be the
        // value 1.
        a.success = b.UnpackByte(1) != 0;
    }

    /// <summary>
    /// Writes a signed 32-bit amount and a 64-bit item id, 96 bits. Through the ref parameter, the
    /// unpack below writes into the caller's own variable.
    /// </summary>
    public static void DoCPack(ref L2C.ItemAmount a, BitPacker b)
    {
        b.PackSInt32(a.amount, 0x20);
        b.PackUInt64(a.item, 0x40);
    }

    public static void DoCUnpack(ref L2C.ItemAmount a, BitPacker b)
    {
        a.amount = b.UnpackSInt32(0x20);
        a.item = b.UnpackUInt64(0x40);
    }

    /// <summary>
    /// The base client-to-server message has no fields of its own, so this pair writes and reads
    /// nothing.
    /// </summary>
    public static void DoCPack(C2GS.Message a, BitPacker b)
    {
    }

    public static void DoCUnpack(C2GS.Message a, BitPacker b)
    {
    }

    public static void DoCPack(C2GS.Ping a, BitPacker b)
    {
        // Signed 64-bit, so negative timestamps are carried as well as positive ones.
        b.PackSInt64(a.timestamp, 0x40);
    }

    public static void DoCUnpack(C2GS.Ping a, BitPacker b)
    {
        a.timestamp = b.UnpackSInt64(0x40);
    }

    public static void DoCPack(C2GS.Hello a, BitPacker b)
    {
        // Full 32-bit unsigned width, so any version number fits.
        b.PackUInt32(a.version, 0x20);
    }

    public static void DoCUnpack(C2GS.Hello a, BitPacker b)
    {
        a.version = b.UnpackUInt32(0x20);
    }

    /// <summary>
    /// Seven signed 32-bit fields, 224 bits; unpack reads them in the same name order, so adding a
    /// field means placing it at its alphabetical position in both methods.
    /// </summary>
    public static void DoCPack(C2GS.Acknowledge a, BitPacker b)
    {
        b.PackSInt32(a.achievementVersion, 0x20);
        b.PackSInt32(a.cardsVersion, 0x20);
        b.PackSInt32(a.itemsVersion, 0x20);
        b.PackSInt32(a.lastStateTime, 0x20);
        b.PackSInt32(a.matchResultVersion, 0x20);
        b.PackSInt32(a.physicsVersion, 0x20);
        b.PackSInt32(a.profileVersion, 0x20);
    }

    public static void DoCUnpack(C2GS.Acknowledge a, BitPacker b)
    {
        a.achievementVersion = b.UnpackSInt32(0x20);
        a.cardsVersion = b.UnpackSInt32(0x20);
        a.itemsVersion = b.UnpackSInt32(0x20);
        a.lastStateTime = b.UnpackSInt32(0x20);
        a.matchResultVersion = b.UnpackSInt32(0x20);
        a.physicsVersion = b.UnpackSInt32(0x20);
        a.profileVersion = b.UnpackSInt32(0x20);
    }

    public static void DoCPack(C2GS.Command a, BitPacker b)
    {
        // Command packs to 24 + 7 + 6 + 6 + 24 = 67 bits. The two time fields get only 24 bits
        // each, not 32.
        b.PackSInt32(a.lastStateTime, 0x18);
        b.PackSInt32(a.leadTime, 7);
        // length and lerpTime have six unsigned bits each, so each must lie in 0 to 63 to
        // round-trip; 64 needs a seventh bit.
        b.PackUInt32(a.length, 6);
        b.PackUInt32(a.lerpTime, 6);
        b.PackSInt32(a.localTime, 0x18);
    }

    public static void DoCUnpack(C2GS.Command a, BitPacker b)
    {
        a.lastStateTime = b.UnpackSInt32(0x18);
        a.leadTime = b.UnpackSInt32(7);
        a.length = b.UnpackUInt32(6);
        a.lerpTime = b.UnpackUInt32(6);
        a.localTime = b.UnpackSInt32(0x18);
    }

    public static void DoCPack(C2GS.PerfReport a, BitPacker b)
    {
        // pingTime sits between the two 32-bit times because of the name ordering, giving 32 + 64
        // + 32 = 128 bits.
        b.PackUInt32(a.endTime, 0x20);
        b.PackSInt64(a.pingTime, 0x40);
        b.PackUInt32(a.startTime, 0x20);
    }

    public static void DoCUnpack(C2GS.PerfReport a, BitPacker b)
    {
        a.endTime = b.UnpackUInt32(0x20);
        a.pingTime = b.UnpackSInt64(0x40);
        a.startTime = b.UnpackUInt32(0x20);
    }

    /// <summary>
    /// The base server-to-client message writes six fields, 32 + 8 + 24 + 24 + 32 + 8 = 128 bits.
    /// Each GS2C type below writes these six too, with any extra fields slotted in by name.
    /// </summary>
    public static void DoCPack(GS2C.Message a, BitPacker b)
    {
        b.PackSInt32(a.ackVersion, 0x20);
        // fragment and totalFragments are full bytes, so each lies in 0 to 255.
        b.PackByte(a.fragment, 8);
        // The packet counters get 24 unsigned bits, so values up to 16,777,215 fit.
        b.PackUInt32(a.packetsReceived, 0x18);
        b.PackUInt32(a.packetsSent, 0x18);
        b.PackSInt32(a.tablesVersion, 0x20);
        b.PackByte(a.totalFragments, 8);
    }

    public static void DoCUnpack(GS2C.Message a, BitPacker b)
    {
        a.ackVersion = b.UnpackSInt32(0x20);
        a.fragment = b.UnpackByte(8);
        a.packetsReceived = b.UnpackUInt32(0x18);
        a.packetsSent = b.UnpackUInt32(0x18);
        a.tablesVersion = b.UnpackSInt32(0x20);
        a.totalFragments = b.UnpackByte(8);
    }

    public static void DoCPack(GS2C.Ping a, BitPacker b)
    {
        b.PackSInt32(a.ackVersion, 0x20);
        b.PackByte(a.fragment, 8);
        b.PackUInt32(a.packetsReceived, 0x18);
        b.PackUInt32(a.packetsSent, 0x18);
        b.PackSInt32(a.tablesVersion, 0x20);
        // timestamp falls between tablesVersion and totalFragments by name, so the shared fields
        // are not a fixed prefix: here the last byte moves 64 bits later, for 192 bits in all.
        b.PackSInt64(a.timestamp, 0x40);
        b.PackByte(a.totalFragments, 8);
    }

    public static void DoCUnpack(GS2C.Ping a, BitPacker b)
    {
        a.ackVersion = b.UnpackSInt32(0x20);
        a.fragment = b.UnpackByte(8);
        a.packetsReceived = b.UnpackUInt32(0x18);
        a.packetsSent = b.UnpackUInt32(0x18);
        a.tablesVersion = b.UnpackSInt32(0x20);
        a.timestamp = b.UnpackSInt64(0x40);
        a.totalFragments = b.UnpackByte(8);
    }

    /// <summary>
    /// This layout is bit-for-bit the same as GS2C.Message's, so the payload alone does not tell
    /// these two types apart.
    /// </summary>
    public static void DoCPack(GS2C.MatchDoesNotExist a, BitPacker b)
    {
        b.PackSInt32(a.ackVersion, 0x20);
        b.PackByte(a.fragment, 8);
        b.PackUInt32(a.packetsReceived, 0x18);
        b.PackUInt32(a.packetsSent, 0x18);
        b.PackSInt32(a.tablesVersion, 0x20);
        b.PackByte(a.totalFragments, 8);
    }

    public static void DoCUnpack(GS2C.MatchDoesNotExist a, BitPacker b)
    {
        a.ackVersion = b.UnpackSInt32(0x20);
        a.fragment = b.UnpackByte(8);
        a.packetsReceived = b.UnpackUInt32(0x18);
        a.packetsSent = b.UnpackUInt32(0x18);
        a.tablesVersion = b.UnpackSInt32(0x20);
        a.totalFragments = b.UnpackByte(8);
    }

    /// <summary>
    /// Adds five fields to the shared six, for 241 bits: 32 + 1 + 8 + 24 + 24 + 32 + 24 + 24 + 32 +
    /// 32 + 8.
    /// </summary>
    public static void DoCPack(GS2C.FullState a, BitPacker b)
    {
        b.PackSInt32(a.ackVersion, 0x20);
        // One bit, second on the wire: 1 when paused and 0 otherwise.
        b.PackByte(a.debugPause ? ((byte) 1) : ((byte) 0), 1);
        b.PackByte(a.fragment, 8);
        // gameTime and lastAcceptedCommandTime get 24 bits, the same width C2GS.Command uses for
        // its time fields, while lateCommandsCount keeps all 32.
        b.PackSInt32(a.gameTime, 0x18);
        b.PackSInt32(a.lastAcceptedCommandTime, 0x18);
        b.PackSInt32(a.lateCommandsCount, 0x20);
        b.PackUInt32(a.packetsReceived, 0x18);
        b.PackUInt32(a.packetsSent, 0x18);
        b.PackSInt32(a.profilesVersion, 0x20);
        b.PackSInt32(a.tablesVersion, 0x20);
        b.PackByte(a.totalFragments, 8);
    }

    public static void DoCUnpack(GS2C.FullState a, BitPacker b)
    {
        a.ackVersion = b.UnpackSInt32(0x20);
        // Nonzero becomes true; it must be read right after ackVersion, or the fragment byte
        // starts one bit off.
        a.debugPause = b.UnpackByte(1) != 0;
        a.fragment = b.UnpackByte(8);
        a.gameTime = b.UnpackSInt32(0x18);
        a.lastAcceptedCommandTime = b.UnpackSInt32(0x18);
        a.lateCommandsCount = b.UnpackSInt32(0x20);
        a.packetsReceived = b.UnpackUInt32(0x18);
        a.packetsSent = b.UnpackUInt32(0x18);
        a.profilesVersion = b.UnpackSInt32(0x20);
        a.tablesVersion = b.UnpackSInt32(0x20);
        a.totalFragments = b.UnpackByte(8);
    }

    /// <summary>
    /// Same six header fields and 128 bits as GS2C.Message, with nothing of its own.
    /// </summary>
    public static void DoCPack(GS2C.Profiles a, BitPacker b)
    {
        b.PackSInt32(a.ackVersion, 0x20);
        b.PackByte(a.fragment, 8);
        b.PackUInt32(a.packetsReceived, 0x18);
        b.PackUInt32(a.packetsSent, 0x18);
        b.PackSInt32(a.tablesVersion, 0x20);
        b.PackByte(a.totalFragments, 8);
    }

    public static void DoCUnpack(GS2C.Profiles a, BitPacker b)
    {
        a.ackVersion = b.UnpackSInt32(0x20);
        a.fragment = b.UnpackByte(8);
        a.packetsReceived = b.UnpackUInt32(0x18);
        a.packetsSent = b.UnpackUInt32(0x18);
        a.tablesVersion = b.UnpackSInt32(0x20);
        a.totalFragments = b.UnpackByte(8);
    }

    /// <summary>
    /// Header only, 128 bits, in the same order as the base message.
    /// </summary>
    public static void DoCPack(GS2C.PhysicsDesc a, BitPacker b)
    {
        b.PackSInt32(a.ackVersion, 0x20);
        b.PackByte(a.fragment, 8);
        b.PackUInt32(a.packetsReceived, 0x18);
        b.PackUInt32(a.packetsSent, 0x18);
        b.PackSInt32(a.tablesVersion, 0x20);
        b.PackByte(a.totalFragments, 8);
    }

    public static void DoCUnpack(GS2C.PhysicsDesc a, BitPacker b)
    {
        a.ackVersion = b.UnpackSInt32(0x20);
        a.fragment = b.UnpackByte(8);
        a.packetsReceived = b.UnpackUInt32(0x18);
        a.packetsSent = b.UnpackUInt32(0x18);
        a.tablesVersion = b.UnpackSInt32(0x20);
        a.totalFragments = b.UnpackByte(8);
    }

    /// <summary>
    /// Header only; the item payload type's own fields are not written here.
    /// </summary>
    public static void DoCPack(GS2C.Items a, BitPacker b)
    {
        b.PackSInt32(a.ackVersion, 0x20);
        b.PackByte(a.fragment, 8);
        b.PackUInt32(a.packetsReceived, 0x18);
        b.PackUInt32(a.packetsSent, 0x18);
        b.PackSInt32(a.tablesVersion, 0x20);
        b.PackByte(a.totalFragments, 8);
    }

    public static void DoCUnpack(GS2C.Items a, BitPacker b)
    {
        a.ackVersion = b.UnpackSInt32(0x20);
        a.fragment = b.UnpackByte(8);
        a.packetsReceived = b.UnpackUInt32(0x18);
        a.packetsSent = b.UnpackUInt32(0x18);
        a.tablesVersion = b.UnpackSInt32(0x20);
        a.totalFragments = b.UnpackByte(8);
    }

    /// <summary>
    /// Header only, 128 bits, same layout as Items and PhysicsDesc.
    /// </summary>
    public static void DoCPack(GS2C.Cards a, BitPacker b)
    {
        b.PackSInt32(a.ackVersion, 0x20);
        b.PackByte(a.fragment, 8);
        b.PackUInt32(a.packetsReceived, 0x18);
        b.PackUInt32(a.packetsSent, 0x18);
        b.PackSInt32(a.tablesVersion, 0x20);
        b.PackByte(a.totalFragments, 8);
    }

    public static void DoCUnpack(GS2C.Cards a, BitPacker b)
    {
        a.ackVersion = b.UnpackSInt32(0x20);
        a.fragment = b.UnpackByte(8);
        a.packetsReceived = b.UnpackUInt32(0x18);
        a.packetsSent = b.UnpackUInt32(0x18);
        a.tablesVersion = b.UnpackSInt32(0x20);
        a.totalFragments = b.UnpackByte(8);
    }

    /// <summary>
    /// Header only, 128 bits.
    /// </summary>
    public static void DoCPack(GS2C.MatchState a, BitPacker b)
    {
        b.PackSInt32(a.ackVersion, 0x20);
        b.PackByte(a.fragment, 8);
        b.PackUInt32(a.packetsReceived, 0x18);
        b.PackUInt32(a.packetsSent, 0x18);
        b.PackSInt32(a.tablesVersion, 0x20);
        b.PackByte(a.totalFragments, 8);
    }

    public static void DoCUnpack(GS2C.MatchState a, BitPacker b)
    {
        a.ackVersion = b.UnpackSInt32(0x20);
        a.fragment = b.UnpackByte(8);
        a.packetsReceived = b.UnpackUInt32(0x18);
        a.packetsSent = b.UnpackUInt32(0x18);
        a.tablesVersion = b.UnpackSInt32(0x20);
        a.totalFragments = b.UnpackByte(8);
    }

    /// <summary>
    /// Header only, 128 bits; no match result fields are written by this pair.
    /// </summary>
    public static void DoCPack(GS2C.MatchResult a, BitPacker b)
    {
        b.PackSInt32(a.ackVersion, 0x20);
        b.PackByte(a.fragment, 8);
        b.PackUInt32(a.packetsReceived, 0x18);
        b.PackUInt32(a.packetsSent, 0x18);
        b.PackSInt32(a.tablesVersion, 0x20);
        b.PackByte(a.totalFragments, 8);
    }

    public static void DoCUnpack(GS2C.MatchResult a, BitPacker b)
    {
        a.ackVersion = b.UnpackSInt32(0x20);
        a.fragment = b.UnpackByte(8);
        a.packetsReceived = b.UnpackUInt32(0x18);
        a.packetsSent = b.UnpackUInt32(0x18);
        a.tablesVersion = b.UnpackSInt32(0x20);
        a.totalFragments = b.UnpackByte(8);
    }

    /// <summary>
    /// Header only, 128 bits.
    /// </summary>
    public static void DoCPack(GS2C.PendingAchievements a, BitPacker b)
    {
        b.PackSInt32(a.ackVersion, 0x20);
        b.PackByte(a.fragment, 8);
        b.PackUInt32(a.packetsReceived, 0x18);
        b.PackUInt32(a.packetsSent, 0x18);
        b.PackSInt32(a.tablesVersion, 0x20);
        b.PackByte(a.totalFragments, 8);
    }

    public static void DoCUnpack(GS2C.PendingAchievements a, BitPacker b)
    {
        a.ackVersion = b.UnpackSInt32(0x20);
        a.fragment = b.UnpackByte(8);
        a.packetsReceived = b.UnpackUInt32(0x18);
        a.packetsSent = b.UnpackUInt32(0x18);
        a.tablesVersion = b.UnpackSInt32(0x20);
        a.totalFragments = b.UnpackByte(8);
    }

    /// <summary>
    /// Inserts a 64-bit pingTime and 32-bit sinceTime after the packet counters, for 128 + 64 + 32
    /// = 224 bits.
    /// </summary>
    public static void DoCPack(GS2C.PerfReport a, BitPacker b)
    {
        b.PackSInt32(a.ackVersion, 0x20);
        b.PackByte(a.fragment, 8);
        b.PackUInt32(a.packetsReceived, 0x18);
        b.PackUInt32(a.packetsSent, 0x18);
        b.PackSInt64(a.pingTime, 0x40);
        b.PackUInt32(a.sinceTime, 0x20);
        b.PackSInt32(a.tablesVersion, 0x20);
        b.PackByte(a.totalFragments, 8);
    }

    public static void DoCUnpack(GS2C.PerfReport a, BitPacker b)
    {
        a.ackVersion = b.UnpackSInt32(0x20);
        a.fragment = b.UnpackByte(8);
        a.packetsReceived = b.UnpackUInt32(0x18);
        a.packetsSent = b.UnpackUInt32(0x18);
        a.pingTime = b.UnpackSInt64(0x40);
        a.sinceTime = b.UnpackUInt32(0x20);
        a.tablesVersion = b.UnpackSInt32(0x20);
        a.totalFragments = b.UnpackByte(8);
    }

    /// <summary>
    /// Packs to 7 + 20 + 24 + 14 + 20 + 14 + 14 = 113 bits, with several fields narrower than their
    /// C# types.
    /// </summary>
    public static void DoCPack(ref ClientSample a, BitPacker b)
    {
        // gsLead uses the same signed 7-bit width as C2GS.Command's leadTime.
        b.PackSInt32(a.gsLead, 7);
        b.PackSInt32(a.lastRecevied, 20);
        // realTime is a 64-bit field but only 24 bits go on the wire, so its value must fit that
        // width to round-trip.
        b.PackSInt64(a.realTime, 0x18);
        // The three memory fields get 14 unsigned bits each, so each must lie in 0 to 16,383 MB.
        b.PackUInt32(a.reservedMemoryMB, 14);
        b.PackSInt32(a.time, 20);
        b.PackUInt32(a.unusedMemoryMB, 14);
        b.PackUInt32(a.usedMemoryMB, 14);
    }

    public static void DoCUnpack(ref ClientSample a, BitPacker b)
    {
        // Reads back in the order packed; because the widths vary, a one-bit slip here shifts
        // every later field.
        a.gsLead = b.UnpackSInt32(7);
        a.lastRecevied = b.UnpackSInt32(20);
        a.realTime = b.UnpackSInt64(0x18);
        a.reservedMemoryMB = b.UnpackUInt32(14);
        a.time = b.UnpackSInt32(20);
        a.unusedMemoryMB = b.UnpackUInt32(14);
        a.usedMemoryMB = b.UnpackUInt32(14);
    }

    /// <summary>
    /// A single 64-bit client id; ref lets the unpack fill the caller's variable directly.
    /// </summary>
    public static void DoCPack(ref AwardedClient a, BitPacker b)
    {
        b.PackUInt64(a.client, 0x40);
    }

    public static void DoCUnpack(ref AwardedClient a, BitPacker b)
    {
        a.client = b.UnpackUInt64(0x40);
    }

    public static void DoCPack(ref CommonKillCount a, BitPacker b)
    {
        // kills is a signed 32-bit value written at full width.
        b.PackSInt32(a.kills, 0x20);
    }

    public static void DoCUnpack(ref CommonKillCount a, BitPacker b)
    {
        a.kills = b.UnpackSInt32(0x20);
    }

    public static void DoCPack(ref Kill a, BitPacker b)
    {
        // index then victimPrimaryWeapon, 32 + 64 = 96 bits.
        b.PackSInt32(a.index, 0x20);
        b.PackUInt64(a.victimPrimaryWeapon, 0x40);
    }

    public static void DoCUnpack(ref Kill a, BitPacker b)
    {
        a.index = b.UnpackSInt32(0x20);
        a.victimPrimaryWeapon = b.UnpackUInt64(0x40);
    }

    /// <summary>
    /// DoubleKill and the award types after it carry no fields, so each pair writes and reads zero
    /// bits and only the type itself carries meaning.
    /// </summary>
    public static void DoCPack(ref DoubleKill a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref DoubleKill a, BitPacker b)
    {
    }

    public static void DoCPack(ref TripleKill a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref TripleKill a, BitPacker b)
    {
    }

    public static void DoCPack(ref QuadrupleKill a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref QuadrupleKill a, BitPacker b)
    {
    }

    public static void DoCPack(ref MultiKill a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref MultiKill a, BitPacker b)
    {
    }

    /// <summary>
    /// Zero bits, like the other fieldless award types.
    /// </summary>
    public static void DoCPack(ref ZombieKill a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref ZombieKill a, BitPacker b)
    {
    }

    public static void DoCPack(ref Rescuer a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref Rescuer a, BitPacker b)
    {
    }

    public static void DoCPack(ref BackStab a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref BackStab a, BitPacker b)
    {
    }

    /// <summary>
    /// No payload; nothing is written or read.
    /// </summary>
    public static void DoCPack(ref HeadShot a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref HeadShot a, BitPacker b)
    {
    }

    public static void DoCPack(ref JumpKill a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref JumpKill a, BitPacker b)
    {
    }

    public static void DoCPack(ref FarKill a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref FarKill a, BitPacker b)
    {
    }

    /// <summary>
    /// Zero bits, like the other fieldless award types.
    /// </summary>
    public static void DoCPack(ref FirstKill a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref FirstKill a, BitPacker b)
    {
    }

    public static void DoCPack(ref AssistKill a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref AssistKill a, BitPacker b)
    {
    }

    public static void DoCPack(ref RescueKill a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref RescueKill a, BitPacker b)
    {
    }

    /// <summary>
    /// No payload; nothing is written or read.
    /// </summary>
    public static void DoCPack(ref TeamKillForLife a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref TeamKillForLife a, BitPacker b)
    {
    }

    /// <summary>
    /// Writes nothing, so the stream position is unchanged after it.
    /// </summary>
    public static void DoCPack(ref TeamKill a, BitPacker b)
    {
    }
}
