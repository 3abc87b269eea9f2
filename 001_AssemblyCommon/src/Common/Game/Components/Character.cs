/*
 * Empty component; its presence alone marks a row.
 */
namespace Common.Game
{
    public struct Character: ES.IComponent
    {
    }
}
