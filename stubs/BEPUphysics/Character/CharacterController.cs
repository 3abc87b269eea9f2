// Stand-in for BEPUphysics.Character.CharacterController of the BEPUphysics v1 engine (not served by the registries
// here): an upright cylinder body that the space moves by its velocity under gravity; its support finder tells
// whether it stands on something.
using BEPUphysics.Entities.Prefabs;
using BEPUutilities;

namespace BEPUphysics.Character
{
    public class CharacterController : ISpaceObject
    {
        public readonly Cylinder Body;
        public readonly SupportFinder SupportFinder;

        public CharacterController(Vector3 position = new Vector3(), float height = 1.7f, float radius = 0.6f, float mass = 10f)
        {
            Body = new Cylinder(position, height, radius, mass);
            SupportFinder = new SupportFinder(Body);
        }
    }

    public class SupportFinder
    {
        private readonly Cylinder body;

        public SupportFinder(Cylinder body)
        {
            this.body = body;
        }

        public bool HasSupport { get { return body.HasSupport; } }
    }
}
