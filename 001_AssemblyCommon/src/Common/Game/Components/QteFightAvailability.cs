/*
 * Time at which a QTE fight becomes available, marked Size(24).
 */
namespace Common.Game
{
    public struct QteFightAvailability: ES.IComponent
    {
        [Size(24)]
        public int availableTime;
    }
}
