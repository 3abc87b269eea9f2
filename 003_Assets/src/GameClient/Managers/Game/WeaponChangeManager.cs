/*
 * Each frame compares its own handle table with the changingWeapon table through the gamestate
 * comparer and adds or deletes handles to mirror it. It then walks currentWeapon, finds each
 * weapon's equipped item, hands the local avatar's item to AvatarManager and, for other avatars,
 * switches the weapon descriptions.
 */
using Common.Debug;
using Common.Game;
using ES;

namespace GameClient.Managers.Game
{
	// смена оружия аватаров: в руках видно текущее оружие (таблица currentWeapon), остальное оружие аватара скрыто;
	// у своего аватара — оружие от первого лица (AvatarManager.SetLocalAvatarCurrentWeapon). Начало и конец смены
	// (таблица changingWeapon) пишутся в лог матча
	public class WeaponChangeManager : Manager
	{
		private class Handles : TableSet<Handles>
		{
			public Table<ChangingWeaponHandle> changingWeapon;
		}

		public struct ChangingWeaponHandle : IComponent
		{
		}

		private readonly Handles handles = new Handles();

		public WeaponChangeManager(GameMatch gameMatch, QueryExecutor queryExecutor) : base(gameMatch)
		{
			name = "WeaponChangeManager";
		}

		public override void FrameUpdate()
		{
			var gamestate = gameMatch.gamestate;
			// The comparer's added and deleted lists are read right after Compare, so this call
			// must come before both loops.
			gamestate.comparer.Compare(handles.changingWeapon, gamestate.tables.changingWeapon);

			var added = gamestate.comparer.tables.added;
			for (int i = 0; i < added.count; i++)
			{
				handles.changingWeapon.Add(added.ids[i]);
				GameMatch.Log.Trace(LogTag.GAME, "weapon change started", added.ids[i]);
			}

			var deleted = gamestate.comparer.tables.deleted;
			for (int i = 0; i < deleted.count; i++)
			{
				handles.changingWeapon.Delete(deleted.ids[i]);
				GameMatch.Log.Trace(LogTag.GAME, "weapon change ended", deleted.ids[i]);
			}

			var avatarManager = gameMatch.GetManager<AvatarManager>();
			var currentWeapon = gamestate.tables.currentWeapon;
			var equippedItem = default(EquippedItem);
			for (int i = 0; i < currentWeapon.count; i++)
			{
				var avatarId = currentWeapon.ids[i];
				// A weapon with no equippedItem row is skipped, leaving that avatar's weapons as
				// they were.
				if (!gamestate.tables.equippedItem.TryGetCopy(currentWeapon.data[i].weapon, ref equippedItem))
					continue;
				var item = equippedItem.item;
				if (avatarId == gameMatch.localAvatarID)
				{
					avatarManager.SetLocalAvatarCurrentWeapon(item, false);
					continue;
				}
				var avatarDescription = avatarManager.GetAvatarDescription(avatarId);
				// An avatar that AvatarManager has no description for is skipped.
				if (avatarDescription == null)
					continue;
				foreach (var weaponDescription in avatarDescription.weaponDescriptions)
					weaponDescription.WeaponEnabled = weaponDescription.id == item;
			}
		}
	}
}
