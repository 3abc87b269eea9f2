/*
 * Movement state of one character controller: position, velocity, look rotation, wish direction,
 * ground, jump, stand and freeze flags, fall speed and per-direction speed limits. The separate
 * CharacterControllerDesc holds acceleration, gravity, heights and the other tuning fields.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct CharacterController: ES.IComponent
    {
        public bool canStand;
        public float fallSpeed;
        public bool fixedSpeed;
        public bool freeze;
        public bool isOnGround;
        public bool jump;
        public float landingFrictionMutiplier;
        public Quaternion lookRotation;
        public float maxAirSpeed;
        public Vector3 position;
        public float shockSpeedDamping;
        public float speedLimitBackward;
        public float speedLimitForward;
        public float speedLimitSide;
        public float stepOffset;
        public float stopSpeed;
        public Vector3 velocity;
        public Vector2 wishDirection;
    }
}
