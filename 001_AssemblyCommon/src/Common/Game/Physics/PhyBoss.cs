/*
 * SetBackend hands this PhyBoss to the factory, so the backend is built already holding its owner;
 * until SetBackend is called, backend is null.
 */
using System;

namespace Common.Game.Physics
{
    // физика матча: монитор и выбранный движок
    public class PhyBoss
    {
        public readonly ES.Monitor monitor;
        public PhyBepuBackend backend;

        public PhyBoss(ES.Monitor monitor)
        {
            this.monitor = monitor;
        }

        public void SetBackend(Func<PhyBoss, PhyBepuBackend> create)
        {
            backend = create(this);
        }
    }
}
