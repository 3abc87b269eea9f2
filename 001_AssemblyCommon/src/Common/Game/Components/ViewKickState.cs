/*
 * View kick state: bullet count, a first-shot flag, kick position, velocity and center
 * acceleration vectors, previous position, roll position and velocity, and a rotation.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct ViewKickState: ES.IComponent
    {
        public int bullets;
        public bool isFirstShot;
        public Vector2 newViewKickV;
        public Vector2 prevViewKickPos;
        public Quaternion rotation;
        public Vector2 viewKickCenterAcc;
        public Vector2 viewKickPos;
        public float viewKickRollPos;
        public float viewKickRollV;
        public Vector2 viewKickV;
    }
}
