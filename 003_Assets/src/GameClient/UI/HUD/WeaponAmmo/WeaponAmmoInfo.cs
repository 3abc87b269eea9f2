/*
 * Shows the local avatar's ammo in the current clip as text. WeaponAmmoInClip builds one query
 * delegate in the static Init, shared by every instance, and Init must run before any Update. Each
 * frame the delegate looks up the avatar's currentWeapon row and that weapon's ammo row and writes
 * the count, or "---" when no row matches.
 */
using Common.Game;
using GameClient.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.HUD.WeaponAmmo
{
	public abstract class WeaponAmmoInfo : MonoBehaviour
	{
		private Text text;

		private void Awake()
		{
			text = GetComponent<Text>();
		}

		public virtual void UpdateAmmoText(object textObject)
		{
			text.text = textObject.ToString();
		}
	}

	public class WeaponAmmoInClip : WeaponAmmoInfo
	{
		static System.Action<WeaponAmmoInfo> UpdateAmmoInClipText;

		public static void Init(ES.QueryExecutor queryExecutor)
		{
			UpdateAmmoInClipText = MakeProcessorUpdateAmmoInClipText(queryExecutor);
		}

		private static System.Action<WeaponAmmoInfo> MakeProcessorUpdateAmmoInClipText(ES.QueryExecutor queryExecutor)
		{
			var query = new ES.Query()
				.Join<ES.IdTables>().Components(ts => ts.ids)
				.Join<Common.Game.GameStateTables>().Components(ts => ts.currentWeapon)
				.Join<Common.Game.GameStateTables>(ts => ts.currentWeapon, c => c.weapon).Components(ts => ts.weaponAmmo)
			.Prepare(queryExecutor);
			return (self) =>
			{
				Common.Game.GameStateTables currentGamestateTables;
				// With no local avatar, the previous text stays in place.
				if (GameMatch.instance.localAvatarID == 0)
				{
					return;
				}
				currentGamestateTables = GameMatch.instance.gamestate.tables;
				bool found = false;
				{
					// The shared helper id list is refilled with just the local avatar id to
					// restrict the query to it.
					GameMatch.instance.helperIdList.ids.Clear();
					GameMatch.instance.helperIdList.ids.Add(GameMatch.instance.localAvatarID);
					query.Exec(
						GameMatch.instance.helperIdList,
						currentGamestateTables, currentGamestateTables,
						(ulong tmpId, ref ES.EmptyIdComponent tmp,
						  ulong currentWeaponId, ref CurrentWeapon currentWeapon,
						  ulong ammoId, ref Common.Game.WeaponAmmo ammo) =>
						{
							self.UpdateAmmoText(ammo.ammoInClip);
							found = true;
						}
					);
				}
				if (!found)
				{
					self.UpdateAmmoText("---");
				}
			};
		}

		private void Update()
		{
			UpdateAmmoInClipText(this);
		}
	}
}
