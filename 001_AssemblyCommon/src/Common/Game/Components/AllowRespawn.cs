/*
 * Respawn component with afterTime and autoRespawnTime, both ints marked Size(24).
 */
namespace Common.Game
{
    public struct AllowRespawn: ES.IComponent
    {
        [Size(24)]
        public int afterTime;
        [Size(24)]
        public int autoRespawnTime;
    }
}
