/*
 * Sets one death log row's text from a game state death log record, a player connecting, or a kill
 * count. Each player is shown by account login, or by user id when no account is found.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.HUD
{
	/// <summary>
	/// One row of the death log: who killed whom (a death log record of the game state), who connected, or a multikill.
	/// </summary>
	public class DeathLogEntry : MonoBehaviour
	{
		private Text text;

		private void Awake()
		{
			text = GetComponentInChildren<Text>();
		}

		public void Reset()
		{
			if (text != null)
				text.text = "";
		}

		public bool Init(ulong deathLogId)
		{
			var gamestate = GameMatch.instance.gamestate;
			var deathLog = new Common.Game.DeathLog();
			// An id with no record returns false and leaves the text as it was.
			if (!gamestate.tables.deathLog.TryGetCopy(deathLogId, ref deathLog))
				return false;

			string victim = UserName(deathLog.victimUserId);
			// A killer id of 0, or one equal to the victim, shows only the victim. Killer A and
			// victim B give "A > B", or "A [headshot] B" on a headshot.
			string line = deathLog.killerUserId == 0 || deathLog.killerUserId == deathLog.victimUserId
				? victim
				: UserName(deathLog.killerUserId) + (deathLog.headShot ? " [headshot] " : " > ") + victim;
			SetText(line);
			return true;
		}

		public void InitByPlayerConnect(string playerName)
		{
			SetText(playerName + " +");
		}

		public void InitByAchievement(string playerName, int kills, bool isLocalPlayer, bool isEnemy)
		{
			SetText(playerName + " x" + kills);
		}

		private static string UserName(ulong userId)
		{
			var account = new Account();
			if (GameMatch.instance.gamestate.profiles.account.TryGetCopy(userId, ref account))
				return account.login;
			return userId.ToString();
		}

		private void SetText(string line)
		{
			if (text != null)
				text.text = line;
		}
	}
}
