/*
 * Reload progress: a State among ten values from Reload to PlayerWantsReload, time and endTime,
 * and an int type marked Size(3). The state field carries no Size mark, unlike the other three
 * fields.
 */
namespace Common.Game
{
    public struct Reloading: ES.IComponent
    {
        public enum State
        {
            Reload,
            Reloading,
            StartPartialReload,
            PartialReload,
            EndPartialReload,
            FullReload,
            Load,
            Empty,
            Ready,
            PlayerWantsReload
        }

        [Size(24)]
        public int endTime;
        public Reloading.State state;
        [Size(24)]
        public int time;
        [Size(3)]
        public int type;
    }
}
