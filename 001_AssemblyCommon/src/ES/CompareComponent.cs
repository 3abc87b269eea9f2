/*
 * Declares a component struct that has no fields.
 */
namespace ES
{
    public struct CompareComponent : IComponent
    {
    }
}
