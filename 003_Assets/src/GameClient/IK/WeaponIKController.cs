/*
 * Each frame, turns hands IK on only while the loaded weapon object exists and is active.
 */
using GameClient.Inventory.Loaders;
using UnityEngine;


namespace GameClient.IK
{
	public class WeaponIKController : MonoBehaviour
	{
		public HandsIKController handsIkController;
		public WeaponLoader weaponLoader;

		private void Update()
		{
			handsIkController.enabled = weaponLoader.Weapon && weaponLoader.Weapon.activeSelf;
		}
	}
}
