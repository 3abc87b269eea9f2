/*
 * Empty component in the Common namespace, separate from Common.Game.Beacon, which holds an owner.
 */
namespace Common
{
    public struct Beacon: ES.IComponent
    {
    }
}
