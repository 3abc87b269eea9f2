namespace PostEffects
{
    public enum Tonemapping
    {
        None,
        Photographic,
        Reinhard,
        Hable,
        HejlDawson
    }

    public enum Quality
    {
        Mobile,
        Standard
    }
}
