/*
 * Avatar component tying an avatar to its client id and team id.
 */
namespace Common.Game
{
    public struct Avatar: ES.IComponent
    {
        [ES.Constraints.Refer("client")]
        public ulong client;
        public ulong team;
    }
}
