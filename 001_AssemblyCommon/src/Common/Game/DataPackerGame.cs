using System;
using System.Linq;
using System.Reflection;

namespace Common.Game
{
	// упаковщики таблиц игры: действия таблиц (сброс, очистка, копия, слияние) и упаковщики компонентов
	// наборов таблиц матча, из ILGenerated (generateIL = false) или созданные на месте (ILUtilities.Initer)
	public static class DataPackerGame
	{
		public static void Init(bool generateIL = true)
		{
			if (!generateIL)
			{
				InitNotGenerated();
				return;
			}
			Init<GameStateTables>();
			Init<MatchStateTables>();
			Init<AchievementTables>();
			Init<InputActionTables>();
			Init<PhyDescTables>();
			Init<NavAgentTables>();
		}

		// ILGenerated holds the actions of AssemblyCommon's table sets; the table sets of the client itself (the match's
		// display tables, the managers' handles) get theirs made here, as ILUtilities.Initer makes them
		static void InitNotGenerated()
		{
			var generated = Type.GetType("ILGenerated, CommonGameGeneratedAssembly");
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types.Where(t => t != null).ToArray();
				}
				foreach (var type in types)
				{
					if (type.IsAbstract || type.ContainsGenericParameters || type.BaseType == null || !type.BaseType.IsGenericType
						|| type.BaseType.GetGenericTypeDefinition() != typeof(ES.TableSet<>) || type.BaseType.GetGenericArguments()[0] != type)
						continue;
					if (generated != null && generated.GetMethod("DoResetTableSet", new Type[] { type }) != null)
						continue;
					foreach (var init in new[] { "InitResetAction", "InitClearAction", "InitCopyAction", "InitMergeAction" })
						type.BaseType.GetMethod(init).Invoke(null, null);
				}
			}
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
