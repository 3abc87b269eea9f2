/*
 * Tone mapping choices with fixed values; Disabled is zero.
 */
namespace PostEffects
{
    public enum Tonemapping
    {
        Disabled = 0,
        Photographic = 1,
        FilmicHable = 2,
        FilmicACES = 3
    }
}
