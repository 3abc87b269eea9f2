/*
 * Team total score alongside bestManScore, both stored as int.
 */
namespace Common.Game
{
    public struct TeamScore: ES.IComponent
    {
        public int bestManScore;
        public int score;
    }
}
