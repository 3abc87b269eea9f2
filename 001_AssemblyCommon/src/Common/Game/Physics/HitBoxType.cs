namespace Common.Game.Physics
{
    public enum HitBoxType
    {
        None,
        Torso,
        Head,
        Arms,
        Legs
    }
}
