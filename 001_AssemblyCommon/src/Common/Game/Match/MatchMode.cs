/*
 * Match phases with values 0 to 4 in declared order, from INACTIVE to RESULTS.
 */
namespace Common.Game
{
    public enum MatchMode
    {
        INACTIVE,
        WAITINGFORPLAYERS,
        COUNTDOWN,
        ACTIVE,
        RESULTS
    }
}
