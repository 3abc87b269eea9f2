/*
 * One input action row; GameState's producer adds it with the avatar id and the command's time.
 */
namespace Common.Game
{
    public struct InputAction: ES.IComponent
    {
        public ulong avatar;
        [Size(24)]
        public int time;
    }
}
