/*
 * Tracks whether one weapon of an avatar should be shown and applies that state to the weapon
 * object. If the loader has not produced the weapon yet, it waits for it.
 */
using System.Collections;
using UnityEngine;
using GameClient.Inventory.Loaders;

namespace GameClient.Player {
	public class WeaponDescription : MonoBehaviour {
		public ulong id;
		public WeaponLoader weaponLoader;
		public WeaponModSlotList weaponModSlotList;
		public WeaponModLoader[] weaponModLoaders = null;
		public WeaponModApplier weaponModApplier;

		private bool weaponEnabled = true; // Weapons must always be activated immediately after instantiation: otherwise bugs will occur
		public bool WeaponEnabled {
			get {
				return weaponEnabled;
			}
			set {
				if (weaponEnabled == value) {
					return;
				}

				weaponEnabled = value;

				if (weaponLoader.Weapon != null) {
					SetWeaponEnabled();
				} else {
					// Stopping earlier waits leaves at most one waiter, which applies the latest
					// value once the weapon exists. This also stops any other coroutine on this
					// component.
					StopAllCoroutines();
					StartCoroutine(WaitWeapon());
				}
			}
		}

		private void OnDestroy() {
			StopAllCoroutines();
		}

		private void SetWeaponEnabled() {
			weaponLoader.SetRagdollEnabled(false);
			weaponLoader.Weapon.SetActive(weaponEnabled);
			weaponLoader.ApplyDefaultPosition();
		}

		private IEnumerator WaitWeapon() {
			for (; ; ) {
				if (weaponLoader.Weapon != null) {
					break;
				}

				yield return new WaitForEndOfFrame();
			}

			SetWeaponEnabled();
		}
	}
}
