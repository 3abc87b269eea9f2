/*
 * Respawn data naming one avatar id.
 */
namespace Common.Game
{
    public struct RespawnAvatar: ES.IComponent
    {
        public ulong avatarID;
    }
}
