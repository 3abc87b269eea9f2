/*
 * Locator tuning: follow and scan intervals and ranges, plus visible angle, height difference and
 * range.
 */
namespace Common.Game
{
    public struct LocatorDesc: ES.IComponent
    {
        public float followInterval;
        public float followRange;
        public float scanInterval;
        public float scanRange;
        public float visibleAngle;
        public float visibleHeightDiff;
        public float visibleRange;
    }
}
