/*
 * Sets the newest client monitor as the static instance, gives it a logger and a new schema, then
 * initializes the base monitor with that logger.
 */
using Common.Debug;

namespace GameClient
{
	public class ClientMonitor : ES.Monitor
	{
		public static ILogger logger;
		public static ClientMonitor instance;

		public ClientMonitor()
		{
			instance = this;
			logger = new Logger(5000);

			Schema = new ES.Constraints.Schema();
			Init(logger);
		}
		
		public void AddTableset(string name, ES.ITableSet tableset)
		{
		}
		
		public void UpdateTime()
		{
			// Converts Unity's real seconds since startup to whole milliseconds, truncating:
			// 1.2345 seconds becomes 1234.
			time = (int)(UnityEngine.Time.realtimeSinceStartup * 1000.0);
		}
	}
}
