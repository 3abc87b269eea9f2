/*
 * Loads the first- and third-person shot effects and the hide, reload and show sounds for a weapon
 * once the sibling WeaponLoader has its weapon, and reports their combined progress. Awake starts
 * one coroutine that polls each frame until loader.Weapon is set. It then starts a load for each
 * non-empty resource name, keeping each subscription in a fixed slot. After that it sums progress
 * and weight every frame until nothing is loading, drops the array and sets IsDone. OnDestroy
 * unsubscribes whatever is still held, so destroying the object mid-load releases the pending
 * loads.
 */
using GameClient.Resources;
using System.Collections;
using UnityEngine;

namespace GameClient.Inventory.Loaders
{
	public class WeaponEffectsLoader : MonoBehaviour
	{
		/// <summary>
		/// Passed to every LoadAssets call. If the weapon is already set when Awake runs, the loads
		/// start inside Awake itself, so the value must be in place by then.
		/// </summary>
		public int priority = 0;

		/// <summary>
		/// Rebuilt from zero on each frame some load is running. After the loop it keeps the last
		/// such frame's sum, and it stays 0 if nothing was requested.
		/// </summary>
		public float AbsoluteProgress { get; private set; }

		public float LoadingWeight { get; private set; }

		public bool IsDone { get; private set; }

		void Awake()
		{
			StartCoroutine(LoadEffects());
		}

		private IEnumerator LoadEffects()
		{
			var loader = GetComponent<WeaponLoader>();

			while (loader.Weapon == null)
				yield return new WaitForEndOfFrame();

			string configUrl = GameConfig.ConfigStorage.resourceUrl;

			if (!string.IsNullOrEmpty(loader.Description.firstPersonShotEffect.resourceName))
			{
				subscriptions[0] = ResourceManager.LoadAssets(ResourceUtility.GetAbsolutePathForResource(
					configUrl,
					loader.Description.firstPersonShotEffect.resourceName,
					ResourceType.Weapon,
					ResourceFormat.ParticlesEffect),
					ResourceLoader.Flags.DontDropOnSceneChange, null, priority);
			}
			if (!string.IsNullOrEmpty(loader.Description.firstPersonInAimShotEffect))
			{
				subscriptions[1] = ResourceManager.LoadAssets(ResourceUtility.GetAbsolutePathForResource(
					configUrl,
					loader.Description.firstPersonInAimShotEffect,
					ResourceType.Weapon,
					ResourceFormat.ParticlesEffect),
					ResourceLoader.Flags.DontDropOnSceneChange, null, priority);
			}
			if (!string.IsNullOrEmpty(loader.Description.thirdPersonShotEffect.resourceName))
			{
				subscriptions[2] = ResourceManager.LoadAssets(ResourceUtility.GetAbsolutePathForResource(
					configUrl,
					loader.Description.thirdPersonShotEffect.resourceName,
					ResourceType.WeaponLight,
					ResourceFormat.ParticlesEffect),
					ResourceLoader.Flags.DontDropOnSceneChange, null, priority);
			}
			if (!string.IsNullOrEmpty(loader.Description.weaponHideSoundEffect))
			{
				subscriptions[3] = ResourceManager.LoadAssets(ResourceUtility.GetAbsolutePathForResource(
					configUrl,
					loader.Description.weaponHideSoundEffect,
					ResourceType.Weapon,
					ResourceFormat.Sound),
					ResourceLoader.Flags.DontDropOnSceneChange, null, priority);
			}
			if (!string.IsNullOrEmpty(loader.Description.weaponReloadSoundEffect))
			{
				subscriptions[4] = ResourceManager.LoadAssets(ResourceUtility.GetAbsolutePathForResource(
					configUrl,
					loader.Description.weaponReloadSoundEffect,
					ResourceType.Weapon,
					ResourceFormat.Sound),
					ResourceLoader.Flags.DontDropOnSceneChange, null, priority);
			}
			if (!string.IsNullOrEmpty(loader.Description.weaponShowSoundEffect))
			{
				subscriptions[5] = ResourceManager.LoadAssets(ResourceUtility.GetAbsolutePathForResource(
					configUrl,
					loader.Description.weaponShowSoundEffect,
					ResourceType.Weapon,
					ResourceFormat.Sound),
					ResourceLoader.Flags.DontDropOnSceneChange, null, priority);
			}

			// A slot counts as finished when it is null or no longer loading. With all six names
			// empty the condition holds at once, so IsDone is set in the first pass with both sums
			// still 0.
			while (!System.Array.TrueForAll(subscriptions, (s) => (s == null || !s.Loading)))
			{
				AbsoluteProgress = 0;
				LoadingWeight = 0;
				foreach (var s in subscriptions)
				{
					if (s != null)
					{
						AbsoluteProgress += s.AbsoluteProgress();
						LoadingWeight += s.LoadingWeight();
					}
				}
				yield return new WaitForEndOfFrame();
			}
			// Setting the array to null makes OnDestroy skip unsubscribing loads that have already
			// finished.
			subscriptions = null;
			IsDone = true;
		}

		void OnDestroy()
		{
			if (subscriptions != null)
			{
				foreach (var subscription in subscriptions)
				{
					if (subscription != null)
						subscription.Unsubscribe();
				}
			}
		}

		/// <summary>
		/// Slots by index: 0 first-person shot, 1 first-person in-aim shot, 2 third-person shot
		/// (requested as WeaponLight), 3 hide sound, 4 reload sound, 5 show sound.
		/// </summary>
		private Subscription[] subscriptions = new Subscription[6];
	}
}
