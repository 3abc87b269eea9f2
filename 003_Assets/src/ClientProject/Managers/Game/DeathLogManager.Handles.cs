using ES;

namespace GameClient.Managers.Game
{
  public partial class DeathLogManager
  {
    struct DeathLogHandle : IComponent
    {
    }

    struct ClientLogHandle : IComponent
    {
    }
  }
}
