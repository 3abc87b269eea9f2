/*
 * Id of the last killer, as one ulong.
 */
namespace Common.Game
{
    public struct LastKiller: ES.IComponent
    {
        public ulong killer;
    }
}
