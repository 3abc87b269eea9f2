/*
 * Weapon switch component: a state of None, Show or Hide, plus an endTime marked Size(24).
 */
namespace Common.Game
{
    public struct ChangingWeapon: ES.IComponent
    {
        public enum State
        {
            None,
            Show,
            Hide
        }

        [Size(24)]
        public int endTime;
        public ChangingWeapon.State state;
    }
}
