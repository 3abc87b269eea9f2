using Common;

namespace Tests.Common
{
	// the run-time IL initialisation that AssemblyCommon does outside Unity's Mono, once per test run
	public static class EsSetup
	{
		static bool done;

		public static void Init()
		{
			// The lock on the type makes parallel test classes run the setup only once. done is
			// set last, so a setup that throws runs again.
			lock (typeof(EsSetup))
			{
				if (done)
					return;
				ES.Interpolator.Init();
				ILUtilities.Initer.Init();
				foreach (var type in typeof(ItemTables).Assembly.GetTypes())
				{
					// Every concrete ES.IComponent in the Common assembly gets both its packer and
					// its comparer initialised.
					if (type.GetInterface("ES.IComponent") == null || type.IsInterface)
						continue;
					typeof(ComponentPacker<>).MakeGenericType(type).GetMethod("Init").Invoke(null, null);
					typeof(ComponentComparer<>).MakeGenericType(type).GetMethod("Init").Invoke(null, null);
				}
				done = true;
			}
		}
	}
}
