/*
 * Enum for mannequin kinds; it declares no named values.
 */
namespace Common.Game.Physics
{
    public enum MannequinType
    {
    }
}
