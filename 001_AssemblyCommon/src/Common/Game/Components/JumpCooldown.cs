/*
 * Jump cooldown held as a single float power.
 */
namespace Common.Game
{
    public struct JumpCooldown: ES.IComponent
    {
        public float power;
    }
}
