/*
 * Mannequin component naming its description id.
 */
namespace Common.Game
{
    public struct Mannequin: ES.IComponent
    {
        public ulong mannequinDesc;
    }
}
