namespace GameClient.Managers.Game
{
	public partial class DeathLogManager
	{
		// запись лога смертей, показанная в логе
		public struct DeathLogHandle : ES.IComponent
		{
		}

		// клиент, о подключении которого сказано в логе
		public struct ClientLogHandle : ES.IComponent
		{
		}
	}
}
