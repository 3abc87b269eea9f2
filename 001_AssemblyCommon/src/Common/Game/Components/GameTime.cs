/*
 * Time component holding one int time marked Size(24).
 */
namespace Common.Game
{
    public struct GameTime: ES.IComponent
    {
        [Size(24)]
        public int time;
    }
}
