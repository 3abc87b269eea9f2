/*
 * Shape component holding a ulong material.
 */
namespace Common.Game.Physics
{
    public struct Shape: ES.IComponent
    {
        public ulong material;
    }
}
