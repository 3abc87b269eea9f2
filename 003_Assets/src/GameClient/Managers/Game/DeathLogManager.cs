/*
 * Drives the HUD death log, player-connect lines and multikill notices by diffing game-state
 * tables against handle tables kept here. The constructor prepares four queries once, and the
 * closure built from them runs on each FrameUpdate. Each frame does the death-log diff first, then
 * the client diff, then multikill tracking. The multikill step is skipped when the local client is
 * missing from the client table.
 */
using Common;
using Common.Game;
using ES;
using System;

namespace GameClient.Managers.Game
{
  public partial class DeathLogManager : Manager
  {
    /// <summary>
    /// Ids already shown on the HUD, so each Compare reports only what changed since they were
    /// recorded.
    /// </summary>
    class DeathLogHandlers : TableSet<DeathLogHandlers>
    {
      public Table<DeathLogHandle> deathLog;
      public Table<ClientLogHandle> clientLog;
      public Table<MultiKillHandle> multiKill;
    }

    DeathLogHandlers handlers = new DeathLogHandlers();

    public DeathLogManager(GameMatch gameMatch, QueryExecutor queryExecutor)
      : base(gameMatch)
    {
      name = "DeathLogManager";
      updateManager = MakeProcessorUpdate(queryExecutor);
    }

    public override void FrameUpdate()
    {
      updateManager();
    }

    Action MakeProcessorUpdate(QueryExecutor queryExecutor)
    {
      var queryAddLog =
        new Query()
        .Join<CompareTables>()
          .Components(ts => ts.added)
        .Prepare(queryExecutor);

      var queryAddClient =
        new Query()
        .Join<CompareTables>()
          .Components(ts => ts.added)
        .Join<GameStateTables>()
          .Components(ts => ts.client)
        .Join<UserTables>(ts => ts.client, c => c.user)
          .Components(ts => ts.account)
        .Prepare(queryExecutor);

      var queryDel =
        new Query()
        .Join<CompareTables>()
          .Components(ts => ts.deleted)
        .Prepare(queryExecutor);

      var queryMultiKill =
        new Query()
        .Join<MatchStateTables>()
          .Components(ts => ts.liveScore)
        .Join<GameStateTables>()
          .Components(ts => ts.client)
        .Join<UserTables>(ts => ts.client, c => c.user)
          .Components(ts => ts.account)
        .Prepare(queryExecutor);

      return () =>
      {
        var cTs = gameMatch.gamestate.comparer.tables;
        var gsTs = gameMatch.gamestate.tables;
        var uTs = gameMatch.gamestate.profiles;

        // Compare fills the comparer's added and deleted tables that the next queries walk. New
        // ids are shown and recorded so they are not reported again.
        gameMatch.gamestate.comparer.Compare(handlers.deathLog, gsTs.deathLog, false);
	      queryAddLog.Exec(cTs, (ulong addId, ref CompareComponent add) =>
	      {
	        UI.HUD.DeathLog.Add(addId);
	        handlers.deathLog.Add(addId);
	        var logEntry = gsTs.deathLog.GetCopy(addId);
	        // Only when the local player is the victim are the killer avatar and the kill message
	        // set.
	        if (logEntry.victimClientId == gameMatch.localClientID)
	        {
	          gameMatch.GetManager<AvatarManager>().SetKillerId(logEntry.killerAvatarId);
	          UI.HUD.KillMessage.ShowKillMessage(new UI.HUD.KillerInfo(gameMatch.gamestate, logEntry));
	        }
	      });
	      if (!cTs.deleted.Empty())
	      {
	        queryDel.Exec(cTs, (ulong delId, ref CompareComponent del) =>
	        {
		        handlers.deathLog.Delete(delId);
	        });
	      }

	      // The death-log results are consumed before this second Compare reuses the same comparer
	      // tables for clients.
	      gameMatch.gamestate.comparer.Compare(handlers.clientLog, gsTs.client, false);
        queryAddClient.Exec(cTs, gsTs, uTs, (ulong addId, ref CompareComponent add, ulong clientId, ref Client client,
	          ulong userId, ref Account user) =>
        {
		      // Only ids above the highest announced are shown. With lastClientHandleId 5, added 7
		      // is announced and becomes the new mark. A later 4 is skipped and never stored in
		      // clientLog.
		      if (addId > lastClientHandleId)
		      {
			      UI.HUD.DeathLog.AddPlayerConnect(user.login);
			      lastClientHandleId = addId;
			      handlers.clientLog.Add(addId);
		      }
        });
        if (!cTs.deleted.Empty())
        {
	        queryDel.Exec(cTs, (ulong delId, ref CompareComponent del) =>
	        {
		        handlers.clientLog.Delete(delId);
	        });
        }

        var localClient = new Client();
        // The local client's team is needed to flag enemy multikills, so the whole step waits
        // until that client exists.
        if (!gsTs.client.TryGetCopy(GameMatch.instance.localClientID, ref localClient))
          return;

        queryMultiKill.Exec(gameMatch.gamestate.matchState, gsTs, uTs, (ulong scoreID, ref ClientScore liveScore, ulong clientID, ref Client client,
          ulong accountID, ref Account account) =>
        {

          MultiKillHandle multiKillHandle = new MultiKillHandle();

          handlers.multiKill.TryGetCopy(clientID, ref multiKillHandle);
          // The stored count defaults to 0 for unseen clients. Stored 2 with live 3 announces 3.
          // Stored 3 with live 3 announces nothing. A first sighting at 5 kills is announced.
          if (multiKillHandle.kills < liveScore.kills && liveScore.kills >= 3)
          {
            UI.HUD.DeathLog.AddMultikill(account.login, liveScore.kills, clientID == GameMatch.instance.localClientID,
              client.team != localClient.team);
          }
          // The count is stored even when it drops, so later rises are measured from the lower
          // value.
          multiKillHandle.kills = liveScore.kills;
          handlers.multiKill.AddReplace(clientID, multiKillHandle);
        });
      };
    }

    struct MultiKillHandle : IComponent
    {
      public int kills;
    }

    Action updateManager;
    /// <summary>
    /// Highest client handle id already announced as a connect.
    /// </summary>
    ulong lastClientHandleId = 0;
  }
}
