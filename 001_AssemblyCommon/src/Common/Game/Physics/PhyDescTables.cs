/*
 * Table set that declares no tables of its own.
 */
namespace Common.Game
{
    public class PhyDescTables : ES.TableSet<PhyDescTables>
    {
    }
}
