/*
 * Hands component: an int state marked Size(2) and a changeTime.
 */
namespace Common.Game
{
    public struct Hands: ES.IComponent
    {
        [Size(24)]
        public int changeTime;
        [Size(2)]
        public int state;
    }
}
