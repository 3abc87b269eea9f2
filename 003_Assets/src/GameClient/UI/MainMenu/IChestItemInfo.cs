/*
 * Declares an interface with no members for implementers to meet.
 */
namespace GameClient.UI.MainMenu
{
	public interface IChestItemInfo
	{
	}
}
