/*
 * Body kinds in .bepu data; PhyBepu casts a read int32 to this type, so Box is 0 and Terrain is 4.
 */
namespace Common.Game.Physics
{
    public enum BepuEntityType
    {
        Box,
        Sphere,
        Capsule,
        StaticMesh,
        Terrain
    }
}
