namespace GameClient.Managers.Game
{
    public partial class AvatarManager
    {
        public static AvatarManager Instance
        {
            get { return GameMatch.instance.GetManager<AvatarManager>(); }
        }
    }
}
