/*
 * Rigid body component: angular and linear damping, mass, and a ulong shape.
 */
namespace Common.Game.Physics
{
    public struct RigidBody: ES.IComponent
    {
        public float angularDamping;
        public float linearDamping;
        public float mass;
        public ulong shape;
    }
}
