/*
 * Current and previous trigger state as two flags.
 */
namespace Common.Game
{
    public struct WeaponTrigger: ES.IComponent
    {
        public bool prevTriggerState;
        public bool triggerState;
    }
}
