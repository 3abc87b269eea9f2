/*
 * Watches the game state for a kick message addressed to the local client and opens the kick
 * window when one arrives. Once the game clock reaches the message's time, it sends a "kick"
 * analytics event and loads the main menu scene.
 */
namespace GameClient.Managers.Game
{
	using Common.Game;
	using ES;

	using GameClient.Analytics;
	using GameClient.Network;
	using GameClient.UI.HUD;

	public class KickManager : Manager
	{
		bool messageRecieved = false;
		bool kick = false;
		int disconnectTime;

		public KickManager(GameMatch gameMatch, QueryExecutor queryExecutor) : base(gameMatch)
		{
			name = "KickManager";
		}

		public override void FrameUpdate()
		{
			if (kick)
				return;

			var gameState = GameMatch.instance.gamestate;

			KickMessage message = default(KickMessage);
			if (!messageRecieved && GameMatch.instance.localClientID > 0)
			{
				if (gameState.tables.kickMessage.TryGetCopy(GameMatch.instance.localClientID, ref message))
				{
					disconnectTime = message.time;
					KickWindow.Enable();
					messageRecieved = true;
				}
			}
			else if (messageRecieved && gameState.Time >= disconnectTime)
			{
				// Set first so later frames return early and the event and scene load run only
				// once.
				kick = true;
				var bi = new GameEvent("kick");
				bi.AddParam("match", LobbyNet.instance.CurrentMatchId);
				ClientAnalytics.instance.SendEvent(bi);
				SceneManager.LoadScene(GameConfig.ConfigStorage.mainMenuSceneName, SceneManager.SceneType.MainMenu);
			}
		}
	}
}
