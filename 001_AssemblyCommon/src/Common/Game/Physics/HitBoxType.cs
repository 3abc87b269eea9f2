/*
 * Hit box regions, valued 0 to 3 from Torso to Legs.
 */
namespace Common.Game.Physics
{
    public enum HitBoxType
    {
        Torso,
        Head,
        Arms,
        Legs
    }
}
