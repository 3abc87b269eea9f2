/*
 * Component type with no fields.
 */
namespace Common.Game.Physics
{
    public struct SphereController: ES.IComponent
    {
    }
}
