/*
 * Turns PhyBepuDesc arrays, such as those PhyBepu reads, into PhyBepuScene objects, passing itself
 * to each scene; boss keeps the PhyBoss this backend was made for.
 */
namespace Common.Game.Physics
{
    // движок BEPU: строит сцены по описаниям .bepu
    public class PhyBepuBackend
    {
        public readonly PhyBoss boss;

        public PhyBepuBackend(PhyBoss boss)
        {
            this.boss = boss;
        }

        public PhyBepuScene CreateScene(PhyBepuDesc[] descs)
        {
            return new PhyBepuScene(this, descs);
        }
    }
}
