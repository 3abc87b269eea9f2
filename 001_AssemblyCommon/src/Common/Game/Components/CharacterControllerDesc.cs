/*
 * Character controller parameters: acceleration, friction and slope friction, gravity, jump
 * height, crouch and stand heights, radius, step size, stop speed and a material id.
 */
namespace Common.Game
{
    public struct CharacterControllerDesc: ES.IComponent
    {
        public float acceleration;
        public float crouchHeight;
        public float friction;
        public float gravity;
        public float jumpHeight;
        public ulong material;
        public float radius;
        public float slopeFriction;
        public float standHeight;
        public float stepSize;
        public float stopSpeed;
    }
}
