/*
 * Movement steering state: velocity and summed vectors, a rotation from and to with its time and
 * angle, and flags for moving, straight, bigAngle, freeze and suspend. The desc field is a ulong
 * id, while MovementControllerDesc holds the bigAngle and rotationalSpeed settings.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct MovementController: ES.IComponent
    {
        public float angle;
        public bool bigAngle;
        public ulong desc;
        public bool freeze;
        public bool moving;
        public Quaternion rotationFrom;
        public float rotationTime;
        public Quaternion rotationTo;
        public bool straight;
        public Vector3 sum;
        public bool suspend;
        public int time;
        public Vector3 vel;
    }
}
