using ES;

namespace GameClient.Managers.Game
{
	public partial class FlinchManager
	{
		struct FlinchHandle : IComponent
		{
		}
	}
}
