/*
 * Single float endurance value.
 */
namespace Common.Game
{
    public struct Endurance: ES.IComponent
    {
        public float endurance;
    }
}
