namespace GameClient.Managers.Game
{
    public partial class AvatarManager
    {
        public struct MarkerHandle : ES.IComponent
        {
        }
    }
}
