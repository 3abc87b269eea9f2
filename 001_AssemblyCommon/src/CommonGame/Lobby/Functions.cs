using System;

namespace Common.Lobby
{
	public static class Functions
	{
		/// <summary>
		/// Equips possession with Loadout Slot and removes it if it was previously equipped.
		/// </summary>
		/// <param name="userTables">User tables.</param>
		/// <param name="id">ID of equip record in Equip table.</param>
		/// <param name="loadout">Loadout</param>
		/// <param name="possession">Possession</param>
		/// <param name="slot">Slot</param>
		public static void EquipPossession(UserTables userTables, ulong id, ulong loadout, ulong possession, EquipmentSlot slot)
		{
			// Delete comes first so the same id can be added again with the new data.
			userTables.equipped.Delete(id);
			userTables.equipped.Add(id, new Equipped() {
				loadout = loadout,
				possession = possession,
				slot = slot,
			});
		}

		public static void UnequipPossession(UserTables userTables, ulong loadout, EquipmentSlot slot)
		{
			// Only the first record for this loadout and slot is removed.
			ulong recordId = userTables.equipped.First((Equipped e) => e.loadout == loadout && e.slot == slot);
			userTables.equipped.Delete(recordId);
		}

		/// <summary>
		/// Calculates extraction time of a possession
		/// </summary>
		/// <param name="userTables">User tables.</param>
		/// <param name="accountId">Account identifier.</param>
		/// <param name="itemId">Identifier of item in items table</param>
		public static TimeSpan GetExtractFreeTime(UserTables userTables, ulong accountId, ulong itemId)
		{
			TimeSpan intervalBetweenExtractions = TimeSpan.FromMinutes(5);
			ulong possesionId = userTables.possession.First((Possession p) => p.item == itemId && p.account == accountId);
			// An id of 0 is treated as having no possession.
			if (possesionId == 0)
			{
				return TimeSpan.Zero;
			}
			else
			{            
				int offerCount = userTables.possession.GetCopy(possesionId).amount;
				// Five minutes plus one minute per unit beyond the first: amount 3 gives 7
				// minutes, amount 1 gives 5.
				return intervalBetweenExtractions + TimeSpan.FromMinutes(offerCount - 1);
			}
		}
	}
}
