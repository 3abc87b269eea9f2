/*
 * Table set that declares no tables of its own.
 */
namespace Common.Game
{
    public class NavAgentTables : ES.TableSet<NavAgentTables>
    {
    }
}
