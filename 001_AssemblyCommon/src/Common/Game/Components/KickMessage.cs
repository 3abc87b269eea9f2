/*
 * Kick message component carrying one int time.
 */
namespace Common.Game
{
    public struct KickMessage: ES.IComponent
    {
        public int time;
    }
}
