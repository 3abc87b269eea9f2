using ES;
using GameClient.Data;
using GameClient.Network;
using GameClient.UI.MainMenu.Models;
using GameClient.UI.MainMenu.Views;
using GameClient.Utils;

namespace GameClient.UI.MainMenu.Controllers
{
    public class LogPanelController : IReferencingObject
    {
        public void InitReferences()
        {
        }
    }
}
