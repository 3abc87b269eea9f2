/*
 * Writes and reads the fields of each C2L and L2C message type through a BitPacker, with one
 * DoCPack/DoCUnpack pair per type and no equality checks. As with the components, each pair must
 * agree on field order and widths, and the fields are sorted alphabetically by name. The message
 * is passed without ref, so values set by DoCUnpack reach the caller only if the message type is a
 * class. Every message here packs a 64-bit messageId.
 */
using Common;

public static partial class ILGenerated
{
	/// <summary>
	/// authorizationType takes 2 bits (values 0 to 3). id and passwordHash both use the string
	/// width argument 512 on both sides.
	/// </summary>
	public static void DoCPack(
		Common.Lobby.Protocol.C2L.Authorization a,
		BitPacker p
	) {
		p.PackUInt32((uint)a.authorizationType, 2);
		p.PackString(a.id, 512);
		p.PackUInt64(a.messageId, 64);
		p.PackString(a.passwordHash, 512);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.C2L.Authorization a,
		BitPacker p
	) {
		a.authorizationType = (Common.Lobby.Protocol.C2L.Authorization.AuthorizationType)p.UnpackUInt32(2);
		a.id = p.UnpackString(512);
		a.messageId = p.UnpackUInt64(64);
		a.passwordHash = p.UnpackString(512);
	}

	/// <summary>
	/// restoreSessionKey is a signed 64-bit value, the same encoding AuthorizationResult uses for
	/// its field of that name. userId is unsigned.
	/// </summary>
	public static void DoCPack(
		Common.Lobby.Protocol.C2L.RestoreSession a,
		BitPacker p
	) {
		p.PackUInt64(a.messageId, 64);
		p.PackSInt64(a.restoreSessionKey, 64);
		p.PackUInt64(a.userId, 64);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.C2L.RestoreSession a,
		BitPacker p
	) {
		a.messageId = p.UnpackUInt64(64);
		a.restoreSessionKey = p.UnpackSInt64(64);
		a.userId = p.UnpackUInt64(64);
	}

	/// <summary>
	/// GetItems, GetCards, GetProfile, ToMainMenu, GetServerTime and GetGameServers each pack
	/// nothing but messageId, so their bits are identical in shape.
	/// </summary>
	public static void DoCPack(
		Common.Lobby.Protocol.C2L.GetItems a,
		BitPacker p
	) {
		p.PackUInt64(a.messageId, 64);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.C2L.GetItems a,
		BitPacker p
	) {
		a.messageId = p.UnpackUInt64(64);
	}

	public static void DoCPack(
		Common.Lobby.Protocol.C2L.GetCards a,
		BitPacker p
	) {
		p.PackUInt64(a.messageId, 64);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.C2L.GetCards a,
		BitPacker p
	) {
		a.messageId = p.UnpackUInt64(64);
	}

	public static void DoCPack(
		Common.Lobby.Protocol.C2L.GetProfile a,
		BitPacker p
	) {
		p.PackUInt64(a.messageId, 64);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.C2L.GetProfile a,
		BitPacker p
	) {
		a.messageId = p.UnpackUInt64(64);
	}

	/// <summary>
	/// amount is a signed 32-bit int, so a negative amount is encoded as well as a positive one.
	/// </summary>
	public static void DoCPack(
		Common.Lobby.Protocol.C2L.Purchase a,
		BitPacker p
	) {
		p.PackSInt32(a.amount, 32);
		p.PackUInt64(a.messageId, 64);
		p.PackUInt64(a.price, 64);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.C2L.Purchase a,
		BitPacker p
	) {
		a.amount = p.UnpackSInt32(32);
		a.messageId = p.UnpackUInt64(64);
		a.price = p.UnpackUInt64(64);
	}

	/// <summary>
	/// slot is an EquipmentSlot in 9 bits, matching Item.slotMask, so values 0 to 511 fit.
	/// </summary>
	public static void DoCPack(
		Common.Lobby.Protocol.C2L.Equip a,
		BitPacker p
	) {
		p.PackUInt64(a.loadout, 64);
		p.PackUInt64(a.messageId, 64);
		p.PackUInt64(a.possession, 64);
		p.PackUInt32((uint)a.slot, 9);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.C2L.Equip a,
		BitPacker p
	) {
		a.loadout = p.UnpackUInt64(64);
		a.messageId = p.UnpackUInt64(64);
		a.possession = p.UnpackUInt64(64);
		a.slot = (Common.EquipmentSlot)p.UnpackUInt32(9);
	}

	/// <summary>
	/// Same as Equip minus the possession id: loadout, messageId, then the 9-bit slot.
	/// </summary>
	public static void DoCPack(
		Common.Lobby.Protocol.C2L.Unequip a,
		BitPacker p
	) {
		p.PackUInt64(a.loadout, 64);
		p.PackUInt64(a.messageId, 64);
		p.PackUInt32((uint)a.slot, 9);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.C2L.Unequip a,
		BitPacker p
	) {
		a.loadout = p.UnpackUInt64(64);
		a.messageId = p.UnpackUInt64(64);
		a.slot = (Common.EquipmentSlot)p.UnpackUInt32(9);
	}

	/// <summary>
	/// The forcibly flag is a single bit between two 64-bit fields. On unpack, any nonzero bit
	/// reads as true.
	/// </summary>
	public static void DoCPack(
		Common.Lobby.Protocol.C2L.TakeExtractedContent a,
		BitPacker p
	) {
		p.PackUInt64(a.extractor, 64);
		p.PackByte((byte)(a.forcibly ? 1 : 0), 1);
		p.PackUInt64(a.messageId, 64);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.C2L.TakeExtractedContent a,
		BitPacker p
	) {
		a.extractor = p.UnpackUInt64(64);
		a.forcibly = p.UnpackByte(1) != 0;
		a.messageId = p.UnpackUInt64(64);
	}

	/// <summary>
	/// The map string with width 512 comes first, then matchId and messageId, the same leading
	/// fields as ToBattleResult.
	/// </summary>
	public static void DoCPack(
		Common.Lobby.Protocol.C2L.ToBattle a,
		BitPacker p
	) {
		p.PackString(a.map, 512);
		p.PackUInt64(a.matchId, 64);
		p.PackUInt64(a.messageId, 64);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.C2L.ToBattle a,
		BitPacker p
	) {
		a.map = p.UnpackString(512);
		a.matchId = p.UnpackUInt64(64);
		a.messageId = p.UnpackUInt64(64);
	}

	/// <summary>
	/// The receipt uses width 16384, far larger than any other string here. The unpack side must
	/// pass the same value.
	/// </summary>
	public static void DoCPack(
		Common.Lobby.Protocol.C2L.PurchaseGoogle a,
		BitPacker p
	) {
		p.PackUInt64(a.messageId, 64);
		p.PackString(a.receipt, 16384);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.C2L.PurchaseGoogle a,
		BitPacker p
	) {
		a.messageId = p.UnpackUInt64(64);
		a.receipt = p.UnpackString(16384);
	}

	public static void DoCPack(
		Common.Lobby.Protocol.C2L.ToMainMenu a,
		BitPacker p
	) {
		p.PackUInt64(a.messageId, 64);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.C2L.ToMainMenu a,
		BitPacker p
	) {
		a.messageId = p.UnpackUInt64(64);
	}

	public static void DoCPack(
		Common.Lobby.Protocol.C2L.GetServerTime a,
		BitPacker p
	) {
		p.PackUInt64(a.messageId, 64);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.C2L.GetServerTime a,
		BitPacker p
	) {
		a.messageId = p.UnpackUInt64(64);
	}

	public static void DoCPack(
		Common.Lobby.Protocol.C2L.GetGameServers a,
		BitPacker p
	) {
		p.PackUInt64(a.messageId, 64);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.C2L.GetGameServers a,
		BitPacker p
	) {
		a.messageId = p.UnpackUInt64(64);
	}

	public static void DoCPack(
		Common.Lobby.Protocol.C2L.RepairPossession a,
		BitPacker p
	) {
		p.PackUInt64(a.messageId, 64);
		p.PackUInt64(a.possession, 64);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.C2L.RepairPossession a,
		BitPacker p
	) {
		a.messageId = p.UnpackUInt64(64);
		a.possession = p.UnpackUInt64(64);
	}

	/// <summary>
	/// Only messageId is packed for this result, and likewise for GetGameServersResult.
	/// </summary>
	public static void DoCPack(
		Common.Lobby.Protocol.L2C.GetServerTimeResult a,
		BitPacker p
	) {
		p.PackUInt64(a.messageId, 64);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.L2C.GetServerTimeResult a,
		BitPacker p
	) {
		a.messageId = p.UnpackUInt64(64);
	}

	public static void DoCPack(
		Common.Lobby.Protocol.L2C.GetGameServersResult a,
		BitPacker p
	) {
		p.PackUInt64(a.messageId, 64);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.L2C.GetGameServersResult a,
		BitPacker p
	) {
		a.messageId = p.UnpackUInt64(64);
	}

	/// <summary>
	/// result is packed into 1 bit, so only enum values 0 and 1 fit.
	/// </summary>
	public static void DoCPack(
		Common.Lobby.Protocol.L2C.TransactionResult a,
		BitPacker p
	) {
		p.PackUInt64(a.messageId, 64);
		p.PackUInt32((uint)a.result, 1);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.L2C.TransactionResult a,
		BitPacker p
	) {
		a.messageId = p.UnpackUInt64(64);
		a.result = (Common.Lobby.Protocol.L2C.TransactionResult.Result)p.UnpackUInt32(1);
	}

	/// <summary>
	/// Layout is 1 + 64 + 64 + 1 + 32 + 64 + 64 = 290 bits, in name order from isNewUser to userId.
	/// </summary>
	public static void DoCPack(
		Common.Lobby.Protocol.L2C.AuthorizationResult a,
		BitPacker p
	) {
		p.PackByte((byte)(a.isNewUser ? 1 : 0), 1);
		p.PackUInt64(a.messageId, 64);
		p.PackSInt64(a.restoreSessionKey, 64);
		p.PackUInt32((uint)a.result, 1);
		p.PackSInt32(a.sessionNum, 32);
		// BitPacker turns the date into 64 bits. UnpackDateTime with the same width reverses it,
		// and the width must match on both sides.
		p.PackDateTime(a.singupDate, 64);
		p.PackUInt64(a.userId, 64);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.L2C.AuthorizationResult a,
		BitPacker p
	) {
		a.isNewUser = p.UnpackByte(1) != 0;
		a.messageId = p.UnpackUInt64(64);
		a.restoreSessionKey = p.UnpackSInt64(64);
		a.result = (Common.Lobby.Protocol.L2C.TransactionResult.Result)p.UnpackUInt32(1);
		a.sessionNum = p.UnpackSInt32(32);
		a.singupDate = p.UnpackDateTime(64);
		a.userId = p.UnpackUInt64(64);
	}

	/// <summary>
	/// messageId plus a 1-bit result, the same layout as GetItemsResult, GetCardsResult and
	/// GetProfileResult.
	/// </summary>
	public static void DoCPack(
		Common.Lobby.Protocol.L2C.RestoreSessionResult a,
		BitPacker p
	) {
		p.PackUInt64(a.messageId, 64);
		p.PackUInt32((uint)a.result, 1);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.L2C.RestoreSessionResult a,
		BitPacker p
	) {
		a.messageId = p.UnpackUInt64(64);
		a.result = (Common.Lobby.Protocol.L2C.TransactionResult.Result)p.UnpackUInt32(1);
	}

	public static void DoCPack(
		Common.Lobby.Protocol.L2C.GetItemsResult a,
		BitPacker p
	) {
		p.PackUInt64(a.messageId, 64);
		p.PackUInt32((uint)a.result, 1);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.L2C.GetItemsResult a,
		BitPacker p
	) {
		a.messageId = p.UnpackUInt64(64);
		a.result = (Common.Lobby.Protocol.L2C.TransactionResult.Result)p.UnpackUInt32(1);
	}

	public static void DoCPack(
		Common.Lobby.Protocol.L2C.GetCardsResult a,
		BitPacker p
	) {
		p.PackUInt64(a.messageId, 64);
		p.PackUInt32((uint)a.result, 1);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.L2C.GetCardsResult a,
		BitPacker p
	) {
		a.messageId = p.UnpackUInt64(64);
		a.result = (Common.Lobby.Protocol.L2C.TransactionResult.Result)p.UnpackUInt32(1);
	}

	public static void DoCPack(
		Common.Lobby.Protocol.L2C.GetProfileResult a,
		BitPacker p
	) {
		p.PackUInt64(a.messageId, 64);
		p.PackUInt32((uint)a.result, 1);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.L2C.GetProfileResult a,
		BitPacker p
	) {
		a.messageId = p.UnpackUInt64(64);
		a.result = (Common.Lobby.Protocol.L2C.TransactionResult.Result)p.UnpackUInt32(1);
	}

	/// <summary>
	/// result takes 3 bits (values 0 to 7). The port is a signed 32-bit int, and sessionKey is
	/// unsigned 64-bit, unlike the signed restoreSessionKey.
	/// </summary>
	public static void DoCPack(
		Common.Lobby.Protocol.L2C.ToBattleResult a,
		BitPacker p
	) {
		p.PackString(a.map, 512);
		p.PackUInt64(a.matchId, 64);
		p.PackUInt64(a.messageId, 64);
		p.PackUInt32((uint)a.result, 3);
		p.PackString(a.serverAdress, 512);
		p.PackSInt32(a.serverPort, 32);
		p.PackUInt64(a.sessionKey, 64);
	}

	public static void DoCUnpack(
		Common.Lobby.Protocol.L2C.ToBattleResult a,
		BitPacker p
	) {
		a.map = p.UnpackString(512);
		a.matchId = p.UnpackUInt64(64);
		a.messageId = p.UnpackUInt64(64);
		// The 3-bit value is cast back to ToBattleResult.Result with no range check here.
		a.result = (Common.Lobby.Protocol.L2C.ToBattleResult.Result)p.UnpackUInt32(3);
		a.serverAdress = p.UnpackString(512);
		a.serverPort = p.UnpackSInt32(32);
		a.sessionKey = p.UnpackUInt64(64);
	}
}
