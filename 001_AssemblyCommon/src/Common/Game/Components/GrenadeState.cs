/*
 * Grenade lifecycle: a state of Ready or PinPulled, with countDownTime, explosionTime and the
 * grenade's item id.
 */
namespace Common.Game
{
    public struct GrenadeState: ES.IComponent
    {
        public enum State
        {
            Ready,
            PinPulled
        }

        [Size(24)]
        public int countDownTime;
        [Size(24)]
        public int explosionTime;
        public ulong itemId;
        [Size(2)]
        public GrenadeState.State state;
    }
}
