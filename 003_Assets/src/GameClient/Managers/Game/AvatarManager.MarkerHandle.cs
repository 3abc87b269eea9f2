namespace GameClient.Managers.Game
{
	public partial class AvatarManager
	{
		// строка таблицы маркеров, для которой создан маркер на миникарте
		public struct MarkerHandle : ES.IComponent
		{
		}
	}
}
