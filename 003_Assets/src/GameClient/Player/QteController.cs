using System;
using Common;
using GameClient.Audio;
using GameClient.Inventory.Loaders;
using GameClient.Managers;
using GameClient.Managers.Game;
using UnityEngine;
using Common.Game;

namespace GameClient.Player
{
	/// <summary>
	/// Runs the local player's QTE camera. When a fight row appears, it moves the camera onto the
	/// attacker's camera root and counts clicks. It then follows the attacker on a win or loss, and
	/// finally eases back and reattaches the camera.
	/// </summary>
	public class QteController : MonoBehaviour
	{
		// Number of key presses needed for the win.
		private const int QteKeyPressRequired = 2;

		// Speed at which animation of movement plays to the start camera position for qte. 
		private const float StartingQteSpeed = 8f;

		// Marker when we consider qte as won.
		private const float QteWinTime = 1f;

		// Speed at which animation of movement plays back to the current 'first person' position.
		private const float EndingQteSpeed = 2.5f;

		// Current state of game's QTE.
		public enum QteState
		{
			Inactive,
			Starting,
			Process,
			Win,
			Lose,
			Ending
		}

		// Qte controller state.
		public QteState CurrentQteState { get; private set; }

		// Character that initiated the qte.
		public GameObject AttackingZombie { get; private set; }

		// Id of the attacking zombie.
		public ulong AttackingZombieId { get; private set; }

		// Zombie skin game object.
		private GameObject attackingZombieSkin;

		// Animator of attacking zombie.
		private Animator attackingZombieAnimator;

		// Hands loader script.
		private HandsLoader handsLoader;

		// Root camera transform of the attacking zombie where we will take position/rotation of the camera.
		private Transform attackingZombieCameraRoot;

		// Attacking zombie knife root game object.
		private GameObject attackingZombieKnifeRoot;

		// Current state's animation progress.
		private float stateNormalizedTime;

		// Number of key presses made by the user.
		private int qteKeyPressCount;

		// Last position of the camera.
		private Vector3 lastPos;

		// Last camera rotation.
		private Quaternion lastRot;

		// Camera root game object for determining first person QTE movement.
		private GameObject cameraQteRoot;

		// True if we have successfully pressed the button.
		private bool qteButtonPressed;

		// First person camera controller.
		private FirstPersonCamera firstPersonCamera;

		// Qte end transition action.
		private Action cleanupAction;

		private void Awake()
		{
			firstPersonCamera = GetComponent<FirstPersonCamera>();
			// Created without a parent, so it is destroyed here in OnDestroy rather than with this
			// object.
			cameraQteRoot = new GameObject("Camera QTE Root");
		}

		private void OnDestroy()
		{
			// Destroying hands.
			if (handsLoader != null)
			{
				Destroy(handsLoader);
				handsLoader = null;
			}

			// Destroying camera root.
			if (cameraQteRoot != null)
			{
				Destroy(cameraQteRoot);
				cameraQteRoot = null;
			}

			// Cleaning up animator layer weight.
			if (attackingZombieAnimator != null)
			{
				int animLayerId = attackingZombieAnimator.GetLayerIndex("First person qte");
				attackingZombieAnimator.SetLayerWeight(animLayerId, 0);
				attackingZombieAnimator = null;
			}

			// Forcefully calling this method if needed.
			if (cleanupAction != null)
			{
				// A cleanup action still pending when this object goes away runs here, so it is
				// never dropped.
				cleanupAction();
				cleanupAction = null;
			}
		}

		// Updates QTE input on server side.
		public bool UpdateQteInput(GameMatchBase.LocalInput input)
		{
			if (qteButtonPressed)
				input.buttons |= Common.Game.Input.Buttons.Qte;

			if (AttackingZombie != null)
			{
				// Finding direction vector to the attacking zombie.
				Vector3 directionForward = (AttackingZombie.transform.position - transform.position).normalized;

				// Calculating angle from zombie to client and applying it as cursor position for mouse camera controller.
				// The rotational order is YXZ, hence we are using eulerAngles.y.
				float directionAngle = Quaternion.LookRotation(directionForward).eulerAngles.y;

				// Applying look rotation to the player.
				input.yaw = directionAngle;
				// A zero pitch keeps the view level whatever the height difference to the
				// attacker.
				input.pitch = 0f;
			}

			// True in every state but Inactive, including Ending.
			return CurrentQteState != QteState.Inactive;
		}

		private void Update()
		{
			switch (CurrentQteState)
			{
				case QteState.Inactive: UpdateInactive(); break;
				case QteState.Starting: UpdateStarting(); break;
				case QteState.Process: UpdateProcess(); break;
				case QteState.Win: UpdateWin(); break;
				case QteState.Lose: UpdateLose(); break;
				case QteState.Ending: UpdateEnd(); break;
			}
		}

		/// <summary>
		/// Do we have QTE.
		/// </summary>
		private bool HasQteFight()
		{
			GameState gameState = GameMatch.instance.gamestate;
			return gameState.tables.qteFight.Exists(GameMatch.instance.localAvatarID);
		}

		/// <summary>
		/// Did we won QTE.
		/// </summary>
		private bool HasQteWonResult()
		{
			GameState gameState = GameMatch.instance.gamestate;
			return gameState.tables.qteResult.Exists(GameMatch.instance.localAvatarID);
		}

		/// <summary>
		/// Did we lost QTE.
		/// </summary>
		private bool HasQteLossResult()
		{
			GameState gameState = GameMatch.instance.gamestate;
			// A result row under the attacker's id counts as our loss; one under our id counts as
			// our win.
			return gameState.tables.qteResult.Exists(AttackingZombieId);
		}

		/// <summary>
		/// Active QTE.
		/// </summary>
		private QteFight GetQteFight()
		{
			GameState gameState = GameMatch.instance.gamestate;
			return gameState.tables.qteFight.GetCopy(GameMatch.instance.localAvatarID);
		}

		/// <summary>
		/// Determines if QTE is valid and can be executed.
		/// </summary>
		private bool IsValidQte()
		{
			// The camera root stays null if the attacker was not found, and SetEndParams clears
			// it.
			return HasQteFight() && attackingZombieCameraRoot != null;
		}

		/// <summary>
		/// Update method for inactive state.
		/// </summary>
		private void UpdateInactive()
		{
			// Don't proceed with QTE state checking unless there is an active one.
			if (!HasQteFight())
				return;

			// Grabbing current QTE state.
			QteFight qteFight = GetQteFight();

			// Reseting qte button pressed.
			qteButtonPressed = false;

			// Caching zombie attacker information.
			AttackingZombieId = qteFight.attacker;

			// Initializing values for qte processing.
			CurrentQteState = QteState.Starting;
			// If the attacker lookup below fails, the state is already Starting and the camera
			// already detached. UpdateStarting then finds no camera root and ends the QTE, which
			// brings the camera back.
			stateNormalizedTime = 0f;
			qteKeyPressCount = 0;
			// The pose is captured before detaching, as the start of the move toward the attacker.
			lastPos = firstPersonCamera.CameraRootObject.transform.position;
			lastRot = firstPersonCamera.CameraRootObject.transform.rotation;
			cameraQteRoot.transform.position = transform.position;
			cameraQteRoot.transform.rotation = transform.rotation;
			firstPersonCamera.DetachCamera();
			firstPersonCamera.CameraRootObject.transform.parent = cameraQteRoot.transform;

			// Finding scripted attacker game object.
			AttackingZombie = GameMatch.instance.GetManager<ZombieManager>().TryGetZombieGameObject(AttackingZombieId);
			if (AttackingZombie == null)
				return;
			attackingZombieCameraRoot = Utility.FindChildRecursively(AttackingZombie.transform, "cameraRootDummy");
			// Skin must be a direct child; Find does not search deeper.
			attackingZombieSkin = AttackingZombie.transform.Find("Skin").gameObject;
			attackingZombieAnimator = attackingZombieSkin.GetComponent<Animator>();

			// Enabling animator layer weight.
			int animLayerId = attackingZombieAnimator.GetLayerIndex("First person qte");
			// Reset to 0 in UpdateEnd, or in OnDestroy if the QTE is cut short.
			attackingZombieAnimator.SetLayerWeight(animLayerId, 1f);

			// Enabling knife game object.
			var itemLoader = AttackingZombie.GetComponent<HandsItemModelLoader>();
			itemLoader.ItemName = "item_knife_default";
			attackingZombieKnifeRoot = itemLoader.ItemInstance;
			attackingZombieKnifeRoot.SetActive(true);
		}

		/// <summary>
		/// Update method for state that just started qte.
		/// </summary>
		private void UpdateStarting()
		{
			if (!IsValidQte())
			{
				SetEndParams();
				return;
			}

			// Processing state animation progress.
			stateNormalizedTime = Mathf.Min(stateNormalizedTime + StartingQteSpeed * Time.deltaTime, 1f);

			// Performing first person lerp translation to the first person point of attacker.
			cameraQteRoot.transform.position = Vector3.Lerp(lastPos, attackingZombieCameraRoot.position, stateNormalizedTime);
			cameraQteRoot.transform.rotation = Quaternion.Slerp(lastRot, attackingZombieCameraRoot.rotation, stateNormalizedTime);

			// If animation is done, then proceed to the processing state.
			if (!stateNormalizedTime.Equals(1f))
				return;

			// Setting appropriate hands.
			handsLoader = attackingZombieSkin.gameObject.AddComponent<HandsLoader>();
			handsLoader.ItemName = "default";

			CurrentQteState = QteState.Process;
		}

		/// <summary>
		/// Update method for state that handles qte movement buttons.
		/// </summary>
		private void UpdateProcess()
		{
			if (!IsValidQte())
			{
				// Once the fight row is gone, the result table decides between Win and Lose. With
				// no result, the QTE ends.
				if (HasQteWonResult())
				{
					qteButtonPressed = false;
					stateNormalizedTime = 0f;
					CurrentQteState = QteState.Win;
				}
				else if (HasQteLossResult())
				{
					qteButtonPressed = false;
					stateNormalizedTime = 0f;
					CurrentQteState = QteState.Lose;
				}
				else
					SetEndParams();

				return;
            }

			// Keeping camera rotation aligned with the attacker, since it will be the one that does some movement.
			cameraQteRoot.transform.position = attackingZombieCameraRoot.position;
			cameraQteRoot.transform.rotation = attackingZombieCameraRoot.rotation;

			// Checking if qte has passed.
			QteFight qteFight = GetQteFight();
			int time = GameMatch.instance.localTime;
			// From endTime − 1 onward, clicks are no longer counted.
			if (time >= qteFight.endTime - 1)
				return;

			// Adding count on key presses.
			if (UnityEngine.Input.GetMouseButtonDown(0))
				qteKeyPressCount++;

			// Do we have enough key presses?
			if (qteKeyPressCount >= QteKeyPressRequired)
				qteButtonPressed = true;
        }

		/// <summary>
		/// Update method for state that handles passing of qte.
		/// </summary>
		private void UpdateWin()
		{
			if (!HasQteWonResult() || attackingZombieCameraRoot == null)
			{
				SetEndParams();
				return;
			}

			// Here the value counts seconds, not a 0..1 fraction, so a win ends after QteWinTime =
			// 1 s.
			stateNormalizedTime += Time.deltaTime;

			// If player won, then camera will be rotated along with zombie one.
			cameraQteRoot.transform.position = attackingZombieCameraRoot.position;
			cameraQteRoot.transform.rotation = attackingZombieCameraRoot.rotation;

			if (stateNormalizedTime >= QteWinTime)
				SetEndParams();
		}

		/// <summary>
		/// Update method for state that handles passing of qte.
		/// </summary>
		private void UpdateLose()
		{
			// Lose has no timer. It lasts until the loss row or the camera root goes away.
			if (!HasQteLossResult() || attackingZombieCameraRoot == null)
			{
				SetEndParams();
				return;
			}

			stateNormalizedTime += Time.deltaTime;

			// If player lost, then camera will be rotated along with zombie one.
			cameraQteRoot.transform.position = attackingZombieCameraRoot.position;
			cameraQteRoot.transform.rotation = attackingZombieCameraRoot.rotation;
		}

		/// <summary>
		/// Sets variables used for ending qte.
		/// </summary>
		private void SetEndParams()
		{
			AttackingZombieId = 0;
			CurrentQteState = QteState.Ending;
			stateNormalizedTime = 0f;
			qteKeyPressCount = 0;
			// The pose is recaptured so that UpdateEnd eases from where the camera is now.
			lastPos = firstPersonCamera.CameraRootObject.transform.position;
			lastRot = firstPersonCamera.CameraRootObject.transform.rotation;
			AttackingZombie = null;
			attackingZombieCameraRoot = null;
			if (attackingZombieKnifeRoot != null)
				attackingZombieKnifeRoot.SetActive(false);
			attackingZombieKnifeRoot = null;
			attackingZombieSkin = null;

			Destroy(handsLoader);

			// Unloading moment.
			Cleanup();
		}

		/// <summary>
		/// Update method for ending state.
		/// </summary>
		private void UpdateEnd()
		{
			// At 2.5 per second the ease-back takes 0.4 s.
			stateNormalizedTime = Mathf.Min(stateNormalizedTime + EndingQteSpeed * Time.deltaTime, 1f);

			// Performing first person lerp translation to the first person point of attacker.
			cameraQteRoot.transform.position = Vector3.Lerp(lastPos, transform.position + new Vector3(0f, firstPersonCamera.avatarHeight, 0f), stateNormalizedTime);
			cameraQteRoot.transform.rotation = Quaternion.Slerp(lastRot, transform.rotation, stateNormalizedTime);

			// If animation is done, then proceed to the processing state.
			if (!stateNormalizedTime.Equals(1f))
				return;

			// Disabling animator layer weight.
			if (attackingZombieAnimator != null)
			{
				int animLayerId = attackingZombieAnimator.GetLayerIndex("First person qte");
				attackingZombieAnimator.SetLayerWeight(animLayerId, 0);
			}
			attackingZombieAnimator = null;

			qteButtonPressed = false;

			// Attaching first person camera back.
			firstPersonCamera.AttachCamera();

			CurrentQteState = QteState.Inactive;
		}

		/// <summary>
		/// Cleans up qte unloading action.
		/// </summary>
		private void Cleanup()
		{
			// Forcefully calling this method if needed.
			if (this.cleanupAction != null)
			{
				// A death camera is created only if the AvatarManager has none. It is placed at
				// the pose captured at the QTE's end, and the audio listener moves to it before
				// the action runs.
				if (GameMatch.instance.GetManager<AvatarManager>().deathCamera == null)
				{
					GameObject deathCameraObj = new GameObject("Death Camera");

					AudioManager.ResetAudioListener();
					FirstPersonCamera fcamera = deathCameraObj.AddComponent<FirstPersonCamera>();
					AudioManager.AttachAudioListener(deathCameraObj);

					fcamera.avatarHeight = 0f;
					deathCameraObj.transform.position = lastPos;
					deathCameraObj.transform.rotation = lastRot;

					GameMatch.instance.GetManager<AvatarManager>().deathCamera = deathCameraObj;
				}

				cleanupAction();
				cleanupAction = null;

				CurrentQteState = QteState.Inactive;
			}
		}

		/// <summary>
		/// Sets cleanup action for terminating qte.
		/// </summary>
		public void SetCleanupAction(Action cleanupAction)
		{
			// Replaces any earlier action without running it.
			this.cleanupAction = cleanupAction;
		}
	}
}
