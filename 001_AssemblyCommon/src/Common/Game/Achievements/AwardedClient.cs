/*
 * Award component naming the receiving client by its ulong id.
 */
namespace Common.Game
{
    public struct AwardedClient: ES.IComponent
    {
        public ulong client;
    }
}
