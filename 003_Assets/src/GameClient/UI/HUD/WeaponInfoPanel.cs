/*
 * Shows the local avatar's current weapon in the HUD: ammo in the clip over ammo in the inventory,
 * the weapon's localized name and its downloaded icon. Init has to run before any panel's Update,
 * because it builds the static delegate that Update calls every frame. That delegate runs a
 * prepared query that joins an avatar's current weapon to that weapon's ammo and equipped item.
 * The panel hides while the match is finished, in replay mode or without a local avatar, and it
 * shows again when the query yields a row.
 */
using UnityEngine;
using System;
using ES;
using Common;
using GameClient.UI.MainMenu;
using Common.Game;
using UnityEngine.UI;

using Text = UnityEngine.UI.Text;

namespace GameClient.UI.HUD
{
	[RequireComponent(typeof(CanvasGroup))]
    public sealed class WeaponInfoPanel : MonoBehaviour
    {
		private Text ammoLabel;
		private Text weaponNameLabel;
        private DownloadableIcon WeaponImage;
		private CanvasGroup canvasGroup;
		private bool isVisible;
        /// <summary>
        /// Holds the weapon id that was last shown. It is compared on each row so the icon and name
        /// reload only when the weapon changes.
        /// </summary>
        public ulong currentWeapon {get;set;}
        
        /// <summary>
        /// Is shared by all panels and set by Init. The panel instance is passed in as self.
        /// </summary>
        private static System.Action<WeaponInfoPanel> UpdateAmmoInfoText;
        
        /// <summary>
        /// Hides the panel with alpha and raycast blocking. The GameObject stays active, so Update
        /// keeps running while the panel is hidden.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value;
                canvasGroup.blocksRaycasts = value;
                canvasGroup.alpha = (value ? 1 : 0);
            }
        }
        
		private void Awake ()
		{
			// Each child is looked up by path, and a missing component ends Awake with an
			// exception that names the panel.
			if ((ammoLabel = transform.FindChild("Ammunition").GetComponent<Text> ()) == null)
				throw new System.NullReferenceException (string.Format("{0} can't found child component \"Text\" on \"Ammunition\"", name));
			
			if ((weaponNameLabel = transform.FindChild("WeaponName").GetComponent<Text> ()) == null)
				throw new System.NullReferenceException (string.Format("{0} can't found child component \"Text\" on \"WeaponName\"", name));
			
			if ((WeaponImage = transform.FindChild("WeaponIconFillZone/WeaponImage").GetComponent<DownloadableIcon> ()) == null)
				throw new System.NullReferenceException (string.Format("{0} can't found child component \"DownloadableIcon\" on \"WeaponIconFillZone/WeaponImage\"", name));
			
			// Adds a CanvasGroup here if none is present, so IsVisible always has a group to write
			// to.
			if ((canvasGroup = GetComponent<CanvasGroup> ()) == null)
				canvasGroup = gameObject.AddComponent<CanvasGroup> ();
			
			canvasGroup.interactable = true;
			// The panel starts hidden until the query first finds the weapon.
			IsVisible = false;
		}
		
		public static void Init(QueryExecutor queryExecutor)
		{
			UpdateAmmoInfoText = MakeProcessorUpdateAmmoInClipText(queryExecutor);
		}
		
        private static Action<WeaponInfoPanel> MakeProcessorUpdateAmmoInClipText(QueryExecutor gameMatchQueryExecutor)
        {
            // Declares three sources that Exec later fills in the same order: the game state
            // tables twice, then the id list. The callback receives each row's keys and components
            // in join order.
            var query =
            new Query()
            .Join<GameStateTables>()
            .Components<CurrentWeapon>(ts => ts.currentWeapon)
            .Join<GameStateTables>(ts => ts.currentWeapon, c => c.weapon)
            .Components<Common.Game.WeaponAmmo, EquippedItem>(ts => ts.weaponAmmo, ts => ts.equippedItem)
            .JoinTo1<IdTables>()
            .Components<EmptyIdComponent>(ts => ts.ids)
            .Prepare(gameMatchQueryExecutor);

            return self =>
            {
				// Without a local avatar the callback does nothing, and the label keeps its last
				// text.
				if (GameMatch.instance.localAvatarID == 0)
                    return;

                var gameStateTables = GameMatch.instance.gamestate.tables;
                var found = false;
				// Resets the shared helper id list so that it holds only the local avatar id
				// before it is passed as the third source.
				GameMatch.instance.helperIdList.ids.Clear();
				GameMatch.instance.helperIdList.ids.Add(GameMatch.instance.localAvatarID);
                query.Exec(gameStateTables, gameStateTables, GameMatch.instance.helperIdList,
                (ulong avatarID,
                    ref CurrentWeapon currentWeapon,
                    ulong equippedItemId,
                    ref Common.Game.WeaponAmmo ammo,
                    ref EquippedItem equippedItem, 
                    ulong tmpId,
                    ref EmptyIdComponent tmp) =>
					{
						// For example, 25 rounds in the clip and 90 in the inventory give "25/90".
						self.ammoLabel.text = string.Format("{0}/{1}", ammo.ammoInClip, ammo.ammoInInventory);
						
						// The icon download and the localization run only when the weapon id
						// differs from the one shown, for example after a weapon switch.
						if (currentWeapon.weapon != self.currentWeapon)
                        {
                            var item = ItemsManager.Instance.GetItemById(equippedItem.item);
                            self.WeaponImage.DownloadIcon(item.name, GameClient.Resources.ResourceType.Weapon);
                            self.weaponNameLabel.text = LocalizationManager.instance.GetLocalizedValue(item.name);
							self.currentWeapon = currentWeapon.weapon;
						}

						if (!self.IsVisible)
							self.IsVisible = true;
						
						found = true;
					}
                );

                // When no row matches, only the label shows dashes, and the visibility is left as
                // it is.
                if (!found)
                    self.ammoLabel.text = "---/---";
            };
        }
        
		private void Update()
		{
			// Writes the hidden state only once, when the panel is still visible, and skips the
			// query for as long as these conditions hold.
			if (GameMatch.instance.IsFinished () || GameMatch.instance.replayMode || (GameMatch.instance.localAvatarID == 0)) {
				if (isVisible)
					IsVisible = false;
                return;
            }
            
			UpdateAmmoInfoText(this);
		}
    }
}
