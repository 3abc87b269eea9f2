/*
 * Base for per-frame game managers: holds the match and a display name, and FrameUpdate does
 * nothing unless overridden.
 */
namespace GameClient.Managers.Game
{
    public abstract class Manager
    {
        public readonly GameMatch gameMatch;

        public string name;

        protected Manager(GameMatch gameMatch)
        {
            this.gameMatch = gameMatch;
        }

        public virtual void FrameUpdate()
        {
        }
    }
}
