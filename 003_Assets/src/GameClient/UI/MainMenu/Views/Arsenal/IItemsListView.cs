/*
 * Declares an interface with no members for implementers to meet.
 */
namespace GameClient.UI.MainMenu.Views.Arsenal
{
    public interface IItemsListView
    {
    }
}
