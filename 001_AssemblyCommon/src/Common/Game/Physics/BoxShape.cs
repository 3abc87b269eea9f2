/*
 * Box shape component with one float extent per axis: hx, hy and hz.
 */
namespace Common.Game.Physics
{
    public struct BoxShape: ES.IComponent
    {
        public float hx;
        public float hy;
        public float hz;
    }
}
