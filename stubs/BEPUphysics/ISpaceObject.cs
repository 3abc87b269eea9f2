// Stand-in for BEPUphysics.ISpaceObject of the BEPUphysics v1 engine (not served by the registries here):
// what a space holds.
namespace BEPUphysics
{
    public interface ISpaceObject
    {
    }
}
