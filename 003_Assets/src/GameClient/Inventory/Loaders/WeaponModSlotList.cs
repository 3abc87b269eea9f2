/*
 * Holds the weapon modifier slots added to this object and answers membership. Duplicates are
 * kept, and Contains uses the slot type's equality.
 */
using Common;
using System.Collections.Generic;
using UnityEngine;

namespace GameClient.Inventory.Loaders
{
	public class WeaponModSlotList : MonoBehaviour
	{
		private readonly List<Common.WeaponModifierSlot> slots = new List<Common.WeaponModifierSlot>();

		public void Add(Common.WeaponModifierSlot slot)
		{
			slots.Add(slot);
		}

		public bool Contains(WeaponModifierSlot slot)
		{
			return slots.Contains(slot);
		}
	}
}
