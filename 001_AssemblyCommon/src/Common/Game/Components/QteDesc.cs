/*
 * QTE settings: attack angle, height difference and range, plus qteDistance and qteTime.
 */
namespace Common.Game
{
    public struct QteDesc: ES.IComponent
    {
        public float attackAngle;
        public float attackHeightDiff;
        public float attackRange;
        public float qteDistance;
        public float qteTime;
    }
}
