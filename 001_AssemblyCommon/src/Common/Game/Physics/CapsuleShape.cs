/*
 * Capsule shape component given by a float halfHeight and a radius.
 */
namespace Common.Game.Physics
{
    public struct CapsuleShape: ES.IComponent
    {
        public float halfHeight;
        public float radius;
    }
}
