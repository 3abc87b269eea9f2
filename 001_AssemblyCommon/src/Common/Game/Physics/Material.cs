/*
 * Surface material values: bounciness plus dynamic and static friction.
 */
namespace Common.Game.Physics
{
    public struct Material: ES.IComponent
    {
        public float bounciness;
        public float dynamicFriction;
        public float staticFriction;
    }
}
