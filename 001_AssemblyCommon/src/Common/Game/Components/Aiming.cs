/*
 * Aiming component holding one normalizedTime float.
 */
namespace Common.Game
{
    public struct Aiming: ES.IComponent
    {
        [Size(0, 7, 9)]
        public float normalizedTime;
    }
}
