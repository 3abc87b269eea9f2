/*
 * Defines the lobby-to-client messages: each nested Message subclass reports a MessageKind byte
 * through Kind, and Init passes the L2C type to Utility.Init, which returns the unpackers table
 * indexed by that byte. Public fields without DontPack go through the generated ComponentPacker
 * code, but only when DataPacker has a packer for their type. Fields marked DontPack are written
 * and read by the PackAdditionalData and UnpackAdditionalData overrides instead. Each pair must
 * read exactly the layout and order its pack side writes. Init must run before unpackers is used.
 */
using System;
using ES;

namespace Common.Lobby.Protocol
{
	public static class L2C
	{
		/// <summary>
		/// Indexed by the MessageKind byte and null until Init runs; each entry builds a fresh
		/// message of that kind and fills it from the packer.
		/// </summary>
		public static Func<BitPacker,Message>[] unpackers;

		/// <summary>
		/// With generateIL true the packers are emitted at runtime; with false they are bound to
		/// DoCPack/DoCUnpack methods of the ILGenerated type in CommonGameGeneratedAssembly.
		/// </summary>
		public static void Init(bool generateIL = true)
		{
			unpackers = Utility.Init(typeof(L2C),generateIL);
		}

		public class GetServerTimeResult: Message
		{
			[DontPack]
			public DateTime dateTime;
			public override void PackAdditionalData(BitPacker packer)
			{
				// ToBinary keeps the DateTimeKind together with the ticks, and FromBinary restores
				// it on the other side; all 64 bits are sent because the kind sits in the top
				// bits.
				long dt = dateTime.ToBinary();
				packer.PackSInt64(dt, 64); 
			}

			public override void UnpackAdditionalData(BitPacker packer)
			{
				long dt = packer.UnpackSInt64(64);
				dateTime = DateTime.FromBinary(dt);
			}

			public override byte Kind{ get { return (byte)MessageKind.GetServerTimeResult; }}
		}

		public class GetGameServersResult: Message
		{
			[DontPack]
			public ulong[] ips;

			public override void PackAdditionalData(BitPacker packer)
			{
				// The count takes 16 bits, so only lists of up to 65535 entries come through with
				// their length intact.
				packer.PackUInt32((uint)ips.Length, 16);

				for (int i = 0; i < ips.Length; ++i)
				{
					// Only the low 48 bits of each value are sent, so a value that needs more than
					// 48 bits does not come through unchanged.
					packer.PackUInt64(ips[i], 48);
				}
			}

			public override void UnpackAdditionalData(BitPacker packer)
			{
				int n = (int)packer.UnpackUInt32(16);
				ips = new ulong[n];

				for (int i = 0; i < n; ++i)
				{
					ips[i] = packer.UnpackUInt64(48);
				}
			}

			public override byte Kind{ get { return (byte)MessageKind.GetGameServersResult; }}
		}

		/// <summary>
		/// Packed by hand as a 64-bit item and a 32-bit amount, 12 bytes per entry, in the
		/// buy-style results below.
		/// </summary>
		public struct ItemAmount
		{
			public ulong item;
			public int amount;
		}

		/// <summary>
		/// Declaration order gives the bytes, from AuthorizationResult = 0 to
		/// RepairPossessionResult = 16, and Utility.Init stores each unpacker at that index. Its
		/// array has one slot per message type (17 here), so each message needs its own value and
		/// the values must stay in 0..count-1. Inserting a value in the middle renumbers every
		/// later kind, so both ends must be built from the same enum.
		/// </summary>
		public enum MessageKind: byte
		{
			AuthorizationResult,
			RestoreSessionResult,
			GetItemsResult,
			GetCardsResult,
			GetProfileResult,
			TransactionResult,
			EquipResult,
			UnequipResult,
			BuyBundleResult,
			PurchaseGoogleResult,
			TakeExtractedContentResult,
			ToBattleResult,
			ToMainMenuResult,
			MatchAward,
			GetServerTimeResult,
			GetGameServersResult,
			RepairPossessionResult,
		}

		/// <summary>
		/// Acts as a message in its own right and as the base of several results, which inherit its
		/// result field and override Kind.
		/// </summary>
		public class TransactionResult: Message
		{
			public enum Result
			{
				Success,
				Failure,
			}

			public Result result;

			public override byte Kind{ get { return (byte)MessageKind.TransactionResult; }}
		}

		public class AuthorizationResult: TransactionResult
		{
			public bool isNewUser;
			public ulong userId;
			public DateTime singupDate;

			public int sessionNum;
			public long restoreSessionKey;

			public override byte Kind{ get { return (byte)MessageKind.AuthorizationResult; }}
		}

		public class RestoreSessionResult: TransactionResult
		{
			public override byte Kind{ get { return (byte)MessageKind.RestoreSessionResult; }}
		}

		public class GetItemsResult: TransactionResult
		{
			[DontPack]
			public ItemTables itemTables;

			public override void PackAdditionalData(BitPacker packer)
			{
				TableSetPacker.PackFull(itemTables, packer);
			}

			public override void UnpackAdditionalData(BitPacker packer)
			{
				// Utility.Unpack creates the message with new T(), so DontPack fields start null
				// and need a fresh table set before UnpackFull fills it.
				itemTables = new ItemTables();
				TableSetPacker.UnpackFull(itemTables, packer);
			}

			public override byte Kind{ get { return (byte)MessageKind.GetItemsResult; }}
		}

		public class GetCardsResult: TransactionResult
		{
			[DontPack]
			public CardTables cardTables;

			public override void PackAdditionalData(BitPacker packer)
			{
				TableSetPacker.PackFull(cardTables, packer);
			}

			public override void UnpackAdditionalData(BitPacker packer)
			{
				cardTables = new CardTables();
				TableSetPacker.UnpackFull(cardTables, packer);
			}

			public override byte Kind{ get { return (byte)MessageKind.GetCardsResult; }}
		}

		public class GetProfileResult: TransactionResult
		{
			[DontPack]
			public UserTables userTables;

			public override void PackAdditionalData(BitPacker packer)
			{
				TableSetPacker.PackFull(userTables, packer);
			}

			public override void UnpackAdditionalData(BitPacker packer)
			{
				userTables = new UserTables();
				TableSetPacker.UnpackFull(userTables, packer);
			}

			public override byte Kind{ get { return (byte)MessageKind.GetProfileResult; }}
		}

		/// <summary>
		/// Has no overrides: every field goes through the generated packer, which orders fields by
		/// name, not by declaration.
		/// </summary>
		public class ToBattleResult: Message
		{
			public enum Result
			{
				Success,
				MatchWithIdNotFound,
				AlreadyInMatch,
				WeaponNotEquipped,
				WeaponLeaseExpired,
				CouldNotFindFreeGameServer,
				GameServerResponseFailed,
			}

			public Result result;
			public string map;
			public string serverAdress;
			public int serverPort;
			public ulong matchId;
			public ulong sessionKey;

			public override byte Kind{ get { return (byte)MessageKind.ToBattleResult; }}
		}

		public class ToMainMenuResult: Message
		{
			[DontPack]
			public Table<PossessionHealth> possesionHealth;
			[DontPack]
			public Table<Possession> possesion;

			public override void PackAdditionalData(BitPacker packer)
			{
				// The health table is written first, and UnpackAdditionalData reads the two tables
				// back in the same order.
				TablePacker.PackFull(possesionHealth, packer);
				TablePacker.PackFull(possesion, packer);
			}

			public override void UnpackAdditionalData(BitPacker packer)
			{
				possesionHealth = new Table<PossessionHealth>();
				possesion = new Table<Possession>();

				TablePacker.UnpackFull(possesionHealth, packer);
				TablePacker.UnpackFull(possesion, packer);
			}

			public override byte Kind{ get { return (byte)MessageKind.ToMainMenuResult; }}
		}

		public class MatchAward: Message
		{
			public struct AwardInfo
			{
				public ulong bundle;
				public float amount;
			}

			public ulong matchId;

			[DontPack]
			public AwardInfo[] receivedAwards;

			public ulong leagueAwardActiveExtractor;

			public override void PackAdditionalData(BitPacker packer)
			{
				// Each award takes 64 bits for bundle plus one packed single; the 16-bit count
				// caps the list at 65535 entries.
				packer.PackUInt32((uint)receivedAwards.Length, 16);

				foreach (AwardInfo award in receivedAwards)
				{
					packer.PackUInt64(award.bundle, 64);
					packer.PackSingle(award.amount);
				}
			}

			public override void UnpackAdditionalData(BitPacker packer)
			{
				uint n = packer.UnpackUInt32(16);
				receivedAwards = new AwardInfo[n];

				for (int i = 0; i < n; ++i)
				{
					ulong bundle = packer.UnpackUInt64(64);
					float amount = packer.UnpackSingle();
					receivedAwards[i] = new AwardInfo() { bundle = bundle, amount = amount };
				}
			}

			public override byte Kind{ get { return (byte)MessageKind.MatchAward; }}
		}

		public class EquipResult: TransactionResult
		{
			public ulong equippedId;

			public override byte Kind{ get { return (byte)MessageKind.EquipResult; }}
		}

		public class UnequipResult: TransactionResult
		{
			public override byte Kind{ get { return (byte)MessageKind.UnequipResult; }}
		}

		public interface IBuyOperationResult
		{
			ItemAmount[] ItemAmount { get; set; }
		}

		/// <summary>
		/// Not a TransactionResult, so it declares its own Result enum. IBuyOperationResult exposes
		/// the hand-packed item list.
		/// </summary>
		public class BuyBundleResult: Message, IBuyOperationResult
		{
			public enum Result
			{
				Success,
				Failure,
			}

			public Result result;
			[DontPack]
			ItemAmount[] itemAmount;

			public ItemAmount[] ItemAmount { get { return itemAmount; } set { itemAmount = value; } }

			public override byte Kind{ get { return (byte)MessageKind.BuyBundleResult; }}

			public override void PackAdditionalData(BitPacker packer)
			{
				// A null list is sent as count 0, so the receiver gets an empty array, not null.
				int n = itemAmount != null ? itemAmount.Length : 0;
				packer.PackSInt32(n, 32);

				for (int i = 0; i < n; ++i)
				{
					packer.PackUInt64(itemAmount[i].item, 64);
					packer.PackSInt32(itemAmount[i].amount, 32);
				}
			}

			public override void UnpackAdditionalData(BitPacker packer)
			{
				// The count is signed; zero or a negative value takes the else branch below and
				// yields an empty array.
				int n = packer.UnpackSInt32(32);

				// a message holds at most 0xffffff bytes and every entry takes 12 of them
				if (n > Config.MaxLobbyLargeMessageSize / 12)
				{
					throw new InvalidOperationException();
				}

				// With the header's 24-bit limit of 0xffffff, the check above caps n at 1398101
				// entries; after this branch itemAmount is never null.
				if (n > 0)
				{                
					itemAmount = new ItemAmount[n];

					for (int i = 0; i < n; ++i)
					{
						itemAmount[i].item = packer.UnpackUInt64(64);
						itemAmount[i].amount = packer.UnpackSInt32(32);
					}
				}
				else
				{
					itemAmount = new ItemAmount[0];
				}
			}
		}

		/// <summary>
		/// Uses the same wire layout as BuyBundleResult, but it has no else branch when unpacking,
		/// so a count of zero or less leaves itemAmount null.
		/// </summary>
		public class TakeExtractedContentResult: Message, IBuyOperationResult
		{
			public enum Result
			{
				Success,
				Failure,
			}

			public Result result;
			[DontPack]
			ItemAmount[] itemAmount;

			public ItemAmount[] ItemAmount { get { return itemAmount; } set { itemAmount = value; } }

			public override byte Kind{ get { return (byte)MessageKind.TakeExtractedContentResult; }}

			public override void PackAdditionalData(BitPacker packer)
			{
				int n = itemAmount != null ? itemAmount.Length : 0;
				packer.PackSInt32(n, 32);

				for (int i = 0; i < n; ++i)
				{
					packer.PackUInt64(itemAmount[i].item, 64);
					packer.PackSInt32(itemAmount[i].amount, 32);
				}
			}

			public override void UnpackAdditionalData(BitPacker packer)
			{
				int n = packer.UnpackSInt32(32);

				// a message holds at most 0xffffff bytes and every entry takes 12 of them
				if (n > Config.MaxLobbyLargeMessageSize / 12)
				{
					throw new InvalidOperationException();
				}

				// n <= 0 skips allocation entirely, so callers of ItemAmount must handle null
				// here.
				if (n > 0)
				{                
					itemAmount = new ItemAmount[n];

					for (int i = 0; i < n; ++i)
					{
						itemAmount[i].item = packer.UnpackUInt64(64);
						itemAmount[i].amount = packer.UnpackSInt32(32);
					}
				}
			}
		}

		public class PurchaseGoogleResult: Message
		{
			public enum Result
			{
				Success,
				Duplicate,
				Failure,
			}

			public Result result;

			public override byte Kind{ get { return (byte)MessageKind.PurchaseGoogleResult; }}
		}

		public class RepairPossessionResult: Message
		{
			public bool success;

			public override byte Kind{ get { return (byte)MessageKind.RepairPossessionResult; }}
		}
	}
}
