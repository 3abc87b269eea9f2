/*
 * Knife phase (Ready, Attack, Attacking or Use) with a hitTime; the state field is marked Size(1).
 */
namespace Common.Game
{
    public struct KnifeState: ES.IComponent
    {
        public enum State
        {
            Ready,
            Attack,
            Attacking,
            Use
        }

        [Size(24)]
        public int hitTime;
        [Size(1)]
        public KnifeState.State state;
    }
}
