using Common.Debug;
using Common.Game;
using ES;

namespace GameClient.Managers.Game
{
	// смена оружия аватаров: замечает начало и конец смены (таблица changingWeapon) и пишет их в лог матча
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
		}
	}
}
