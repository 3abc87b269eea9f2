using Common;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.HUD
{
  public class DeathLogEntry : MonoBehaviour
  {
    public string killer;
    public string victim;
    public bool headShot;

    private Text killerName;
    private Text victimName;
    private Text message;

    void Awake()
    {
      killerName = FindText("Killer");
      victimName = FindText("Victim");
      message = FindText("Message");
    }

    Text FindText(string childName)
    {
      var child = transform.Find(childName);
      return child == null ? null : child.GetComponent<Text>();
    }

    public void Reset()
    {
      killer = string.Empty;
      victim = string.Empty;
      headShot = false;
      Show();
    }

    public bool Init(ulong deathLogId)
    {
      var gamestate = GameMatch.instance.gamestate;
      var deathLog = new Common.Game.DeathLog();
      if (!gamestate.tables.deathLog.TryGetCopy(deathLogId, ref deathLog))
        return false;

      killer = Login(gamestate, deathLog.killerUserId);
      victim = Login(gamestate, deathLog.victimUserId);
      headShot = deathLog.headShot;
      Show();
      return true;
    }

    public void InitByPlayerConnect(string playerName)
    {
      killer = playerName;
      Show();
    }

    public void InitByAchievement(string playerName, int kills, bool isLocalPlayer, bool isEnemy)
    {
      killer = playerName;
      victim = kills.ToString();
      Show();
    }

    static string Login(Common.Game.GameState gamestate, ulong userId)
    {
      var account = new Account();
      return gamestate.profiles.account.TryGetCopy(userId, ref account) ? account.login : string.Empty;
    }

    void Show()
    {
      if (killerName != null)
        killerName.text = killer;
      if (victimName != null)
        victimName.text = victim;
      if (message != null)
        message.enabled = headShot;
    }
  }
}
