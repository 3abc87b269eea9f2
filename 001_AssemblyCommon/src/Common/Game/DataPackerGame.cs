using System;

namespace Common.Game
{
	// упаковщики таблиц игры: действия таблиц (сброс, очистка, копия, слияние) и упаковщики компонентов
	// наборов таблиц матча, из ILGenerated (generateIL = false) или созданные на месте (ILUtilities.Initer)
	public static class DataPackerGame
	{
		public static void Init(bool generateIL = true)
		{
			if (!generateIL)
				return;
			Init<GameStateTables>();
			Init<MatchStateTables>();
			Init<AchievementTables>();
			Init<InputActionTables>();
			Init<PhyDescTables>();
			Init<NavAgentTables>();
		}

		static void Init<T>() where T : ES.TableSet<T>, new()
		{
			ES.TableSet<T>.InitResetAction();
			ES.TableSet<T>.InitClearAction();
			ES.TableSet<T>.InitCopyAction();
			ES.TableSet<T>.InitMergeAction();
			ES.TableSetPackerFunctions<T>.InitPackerFunctions();
			foreach (var field in ES.TableSetPackerFunctions<T>.GetTableFields())
				typeof(ComponentPacker<>).MakeGenericType(field.FieldType.GetGenericArguments()[0]).GetMethod("Init").Invoke(null, null);
		}
	}
}
