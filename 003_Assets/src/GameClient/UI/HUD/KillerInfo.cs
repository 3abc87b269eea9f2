/*
 * Collects what the kill panel shows about a killer: health and armor, weapon and clothing item
 * names, and login. Init must be called first, because it builds the prepared query that every
 * constructor call runs through the static FillInfo delegate.
 */
using System;
using Common;
using Common.Game;
using ES;
using GameClient.UI.MainMenu;

namespace GameClient.UI.HUD
{
  public class KillerInfo
  {
    private static Action<GameState, Common.Game.DeathLog, KillerInfo> FillInfo;

    public KillerInfo(GameState gs, Common.Game.DeathLog logEntry)
    {
      FillInfo(gs, logEntry, this);
    }
    
    public static void Init(QueryExecutor queryExecutor)
    {
      FillInfo = MakeProcessorFillKillerInfo(queryExecutor);
    }

    /// <summary>
    /// The query walks equipped-item rows, joins through each row's avatar to the id table, and
    /// then joins to the same avatar's health and current weapon. The delegate it returns reuses
    /// one prepared query for every kill.
    /// </summary>
    private static Action<GameState, Common.Game.DeathLog, KillerInfo> MakeProcessorFillKillerInfo(QueryExecutor queryExecutor)
    {
      var query = new Query()
                    .Join<GameStateTables>()
                  .Components(ts => ts.equippedItem)
                  .Join<IdTables>(ts => ts.equippedItem, c => c.avatar)
                  .Components(ts => ts.ids)
                  .JoinTo1<GameStateTables>(ts => ts.equippedItem, c => c.avatar)
                  .Components(ts => ts.health, ts => ts.currentWeapon)
                 .Prepare(queryExecutor);

      return (gs, logEntry, self) =>
      {
        // The shared helper id list is cleared and refilled with only the killer's avatar id, and
        // is then passed to Exec as the query's id list.
        GameMatch.instance.helperIdList.ids.Clear();
        GameMatch.instance.helperIdList.ids.Add(logEntry.killerAvatarId);

        query.Exec(gs.tables, GameMatch.instance.helperIdList, gs.tables, 
          (ulong itemId, ref EquippedItem equippedItem, ulong tmpId, ref EmptyIdComponent tmp, ulong healthId, ref Health health, ref CurrentWeapon currentWeapon) =>
          {
            // The item that matches the avatar's current weapon supplies the weapon name and the
            // vital stats. Any other item is sorted by slot into cap, jacket or pants.
            if (itemId == currentWeapon.weapon)
            {
              self.Health = health.hp;
              self.Armor = health.ap;
              self.MaxHealth = health.maxHp;
              self.MaxArmor = health.maxAp;
              self.WeaponName = ItemsManager.Instance.GetItemById(equippedItem.item).name;
              return;
            }
            if (equippedItem.slot == EquipmentSlot.Helmet)
            {
              self.CapName = ItemsManager.Instance.GetItemById(equippedItem.item).name;
              return;
            }
            if (equippedItem.slot == EquipmentSlot.BodyGear)
            {
              self.JacketName = ItemsManager.Instance.GetItemById(equippedItem.item).name;
              return;
            }
            if (equippedItem.slot == EquipmentSlot.Pants)
            {
              self.PantsName = ItemsManager.Instance.GetItemById(equippedItem.item).name;
            }
          });
        Account localPlayerAccount = new Account();
        // If the killer's account is missing, KillerName stays unset. ShowKillMessage then hides
        // the panel.
        if (!gs.profiles.account.TryGetCopy(logEntry.killerUserId, ref localPlayerAccount))
          return;
        self.KillerName = localPlayerAccount.login;
      };
    }

    public string KillerName { get; set; }
    public string WeaponName { get; set; }
    public string CapName { get; set; }
    public string JacketName { get; set; }
    public string PantsName { get; set; }
    public int Health { get; set; }
    public int Armor { get; set; }
    public int MaxHealth { get; set; }
    public int MaxArmor { get; set; }

  }
}
