/*
 * Match ES monitor with an empty schema and a Logger(5000).
 */
using Common.Debug;

namespace GameClient
{
	public class MatchMonitor : ES.Monitor
	{
		public MatchMonitor()
		{
			Schema = new ES.Constraints.Schema();
			Init(new Logger(5000));
		}
	}
}
