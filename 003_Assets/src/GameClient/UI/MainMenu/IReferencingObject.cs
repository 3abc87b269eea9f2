/*
 * Declares InitReferences, which MainMenuController implements and MainMenuApplication's Start
 * calls.
 */
namespace GameClient.UI.MainMenu
{
    public interface IReferencingObject
    {
        void InitReferences();
    }
}
