/*
 * QTE component: desc id, target id, a stage marked Size(2), and a time.
 */
namespace Common.Game
{
    public struct Qte: ES.IComponent
    {
        public enum Stage
        {
        }

        public ulong desc;
        [Size(2)]
        public Qte.Stage stage;
        public ulong target;
        [Size(24)]
        public int time;
    }
}
