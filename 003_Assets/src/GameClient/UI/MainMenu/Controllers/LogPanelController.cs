/*
 * Implements IReferencingObject with an empty InitReferences, so it caches no references and has
 * no behavior.
 */
using ES;
using GameClient.Network;
using GameClient.UI.MainMenu.Models;
using GameClient.UI.MainMenu.Views;

namespace GameClient.UI.MainMenu.Controllers
{
    public class LogPanelController : IReferencingObject
    {
        public void InitReferences()
        {
        }
    }
}
