/*
 * Declares item stats that combine with another stats value through Add and Substract.
 */
namespace GameClient.UI.MainMenu
{
    public interface IItemStats
    {
        IItemStats Add(IItemStats stats2);

        IItemStats Substract(IItemStats stats2);
    }
}
