/*
 * One float parameter value for a mega card.
 */
namespace Common.Game
{
    public struct MegaCardParameter: ES.IComponent
    {
        public float value;
    }
}
