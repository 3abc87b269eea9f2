/*
 * Sniper sway: amplitudeCoefficient and enduranceBeforeRegaining floats.
 */
namespace Common.Game
{
    public struct SniperSway: ES.IComponent
    {
        public float amplitudeCoefficient;
        public float enduranceBeforeRegaining;
    }
}
