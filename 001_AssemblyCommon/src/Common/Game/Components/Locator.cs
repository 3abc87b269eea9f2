/*
 * Locator linking an attacker to a target, with a desc id, a mode and a time.
 */
namespace Common.Game
{
    public struct Locator: ES.IComponent
    {
        public enum Mode
        {
        }

        public ulong attacker;
        public ulong desc;
        [Size(1)]
        public Locator.Mode mode;
        public ulong target;
        public int time;
    }
}
