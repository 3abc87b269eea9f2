/*
 * Component that carries a single text string.
 */
namespace Common.Game.Physics
{
    public struct Label: ES.IComponent
    {
        public string text;
    }
}
