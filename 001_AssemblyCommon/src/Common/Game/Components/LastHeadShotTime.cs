/*
 * Time of the latest headshot, as one int marked Size(24).
 */
namespace Common.Game
{
    public struct LastHeadShotTime: ES.IComponent
    {
        [Size(24)]
        public int time;
    }
}
