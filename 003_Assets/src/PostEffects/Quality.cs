/*
 * Post effect quality levels: Mobile or Standard.
 */
namespace PostEffects
{
    public enum Quality
    {
        Mobile,
        Standard
    }
}
