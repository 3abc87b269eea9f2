/*
 * Sphere shape component given by one float radius.
 */
namespace Common.Game.Physics
{
    public struct SphereShape: ES.IComponent
    {
        public float radius;
    }
}
