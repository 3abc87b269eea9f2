/*
 * Grenade entity: item id plus owner and ownerClient ids.
 */
namespace Common.Game
{
    public struct Grenade: ES.IComponent
    {
        public ulong itemId;
        public ulong owner;
        public ulong ownerClient;
    }
}
