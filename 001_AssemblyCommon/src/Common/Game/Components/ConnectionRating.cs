/*
 * Connection component holding the rating and rtt ints, marked Size(6) and Size(8).
 */
namespace Common.Game
{
    public struct ConnectionRating: ES.IComponent
    {
        [Size(6)]
        public int rating;
        [Size(8)]
        public int rtt;
    }
}
