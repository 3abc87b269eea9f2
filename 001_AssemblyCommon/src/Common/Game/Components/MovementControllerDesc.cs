/*
 * Movement settings: a bigAngle float and a rotationalSpeed float.
 */
namespace Common.Game
{
    public struct MovementControllerDesc: ES.IComponent
    {
        public float bigAngle;
        public float rotationalSpeed;
    }
}
