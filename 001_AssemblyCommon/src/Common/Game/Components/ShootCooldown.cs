/*
 * Shot cooldown held as a single float value.
 */
namespace Common.Game
{
    public struct ShootCooldown: ES.IComponent
    {
        public float value;
    }
}
