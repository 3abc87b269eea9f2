/*
 * Defines the client-to-lobby messages: each class carries its request's fields and reports its
 * MessageKind as the Kind byte. Init fills unpackers from the C2L type through Utility.Init, so it
 * must run before unpackers is read; until then unpackers is null.
 */
using System;

namespace Common.Lobby.Protocol
{
	public static class C2L
	{
		/// <summary>
		/// Values are implicit, from Authorization as 0 to RepairPossession as 14, so inserting or
		/// reordering members changes the kind byte of every later message.
		/// </summary>
		public enum MessageKind: Byte
		{
			Authorization,
			RestoreSession,
			GetItems,
			GetCards,
			GetProfile,
			Purchase,
			PurchaseGoogle,
			Equip,
			Unequip,
			TakeExtractedContent,
			ToBattle,
			ToMainMenu,
			GetServerTime,
			GetGameServers,
			RepairPossession,
		}

		public class Authorization: Message
		{
			public enum AuthorizationType { Internal, Vk, Google, Bot };
			public AuthorizationType authorizationType;
			public string id;
			public string passwordHash;
			public override byte Kind { get { return (byte)MessageKind.Authorization; } }
		}

		public class RestoreSession: Message
		{
			public UInt64 userId;
			public Int64 restoreSessionKey;
			public override byte Kind { get { return (byte)MessageKind.RestoreSession; } }
		}

		public class GetItems: Message
		{
			public override byte Kind { get { return (byte)MessageKind.GetItems; } }
		}

		public class GetCards: Message
		{
			public override byte Kind { get { return (byte)MessageKind.GetCards; } }
		}

		public class GetProfile: Message
		{
			public override byte Kind { get { return (byte)MessageKind.GetProfile; } }
		}

		public class Purchase: Message
		{
			public UInt64 price;
			/// <summary>
			/// Defaults to one unit when the sender does not set it.
			/// </summary>
			public int amount = 1;
			public override byte Kind { get { return (byte)MessageKind.Purchase; } }
		}

		public class Equip: Message
		{
			public UInt64 possession, loadout;
			public EquipmentSlot slot;
			public override byte Kind { get { return (byte)MessageKind.Equip; } }
		}

		public class Unequip: Message
		{
			public UInt64 loadout;
			public EquipmentSlot slot;
			public override byte Kind { get { return (byte)MessageKind.Unequip; } }
		}

		public class TakeExtractedContent: Message
		{
			public UInt64 extractor;
			public bool forcibly;
			public override byte Kind { get { return (byte)MessageKind.TakeExtractedContent; } }
		}

		public class ToBattle: Message
		{
			public string map;
			public UInt64 matchId;
			/// <summary>
			/// Both ping arrays are left out of regular packing and written by PackAdditionalData
			/// instead.
			/// </summary>
			[DontPack]
			public UInt64[] pingAddr;
			[DontPack]
			public Int32[] pingMs;

			/// <summary>
			/// Layout is a 16-bit count, then for each entry a 48-bit address and a 16-bit ping
			/// value; pingMs must be at least as long as pingAddr. A null pingAddr writes a count
			/// of 0 and nothing else.
			/// </summary>
			public override void PackAdditionalData(BitPacker packer)
			{
				if (pingAddr == null) {
					packer.PackUInt32(0, 16);
					return;
				}
				packer.PackUInt32((UInt32)pingAddr.Length, 16);
				for (int i = 0; i < pingAddr.Length; i++) {
					packer.PackUInt64(pingAddr[i], 48);
					packer.PackUInt32((UInt32)pingMs[i], 16);
				}
			}

			public override void UnpackAdditionalData(BitPacker packer)
			{
				// Reads fields in the same order the pack side writes them; a count of 0 yields
				// empty arrays rather than null, so a null pingAddr comes back as an empty array.
				Int32 pingAddrLen = (Int32)packer.UnpackUInt32(16);
				pingAddr = new UInt64[pingAddrLen];
				pingMs = new Int32[pingAddrLen];
				for (int i = 0; i < pingAddrLen; i++) {
					pingAddr[i] = packer.UnpackUInt64(48);
					pingMs[i] = (Int32)packer.UnpackUInt32(16);
				}
			}

			public override byte Kind { get { return (byte)MessageKind.ToBattle; } }
		}

		public class PurchaseGoogle: Message
		{
			[Size(1024*16)]
			public string receipt;
			public override byte Kind { get { return (byte)MessageKind.PurchaseGoogle; } }
		}

		public class ToMainMenu: Message
		{
			public override byte Kind { get { return (byte)MessageKind.ToMainMenu; } }
		}

		public class GetServerTime: Message
		{
			public override byte Kind { get { return (byte)MessageKind.GetServerTime; } }
		}

		public class GetGameServers: Message
		{
			public override byte Kind { get { return (byte)MessageKind.GetGameServers; } }
		}

		public class RepairPossession: Message
		{
			public UInt64 possession;
			public override byte Kind { get { return (byte)MessageKind.RepairPossession; } }
		}

		public static Func<BitPacker,Message>[] unpackers;
		public static void Init(bool generateIL = true)
		{
			unpackers = Utility.Init(typeof(C2L), generateIL);
		}
	}
}
