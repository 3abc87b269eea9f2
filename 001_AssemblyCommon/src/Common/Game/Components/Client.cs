/*
 * Client component holding a team id marked Size(3) and a user id.
 */
namespace Common.Game
{
    public struct Client: ES.IComponent
    {
        [Size(3)]
        public ulong team;
        public ulong user;
    }
}
