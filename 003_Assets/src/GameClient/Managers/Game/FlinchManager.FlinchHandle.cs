namespace GameClient.Managers.Game
{
	public partial class FlinchManager
	{
		// вздрагивание, которое показано камерой
		public struct FlinchHandle : ES.IComponent
		{
		}
	}
}
