/*
 * Plays jump, landing, damage and death sounds for one avatar, driven by the match health table
 * and the avatar's character state. Awake creates the jump and landing handles, then calls the
 * virtual InitSound, which builds events attached to the avatar's game object unless a derived
 * class replaces it. Each frame Update reports the health row to HealthUpdate, calls HealthChanged
 * when hp differs from the last seen value, and compares the avatar's char state tick with its own
 * copy to play a jump or landing sound once per new state.
 */
using GameClient.Audio;
using Common;
using Common.Game;
using GameClient.Managers;
using GameClient.Resources;
using UnityEngine;

namespace GameClient.Player
{
	public class PlayerSoundController : MonoBehaviour
	{
		protected AvatarDescription avatarDescription;

		protected CharacterState prevCharState;
		protected int lastChatStateTime;

		protected AudioEvent jumpSound;
		protected AudioEvent landingSound;

		protected MultipleAudioHandle jumpHandle;
		protected MultipleAudioHandle landinfHandle;
		
		protected AudioEvent receiveDamageSound;
		protected AudioHandle deathSound;

		/// <summary>
		/// -1 means no hp seen yet, so the first health row only records hp and reports no change.
		/// </summary>
		int lastHp = -1;

		protected virtual void Awake()
		{
			avatarDescription = GetComponent<AvatarDescription>();

			jumpHandle = new MultipleAudioHandle(AudioClipStore.Add("jump", ResourceType.General, 1, false), null);
			landinfHandle = new MultipleAudioHandle(AudioClipStore.Add("landing", ResourceType.General, 1, false), null);

			// Virtual method to allow derived classes to specialize audio setup.
			InitSound();
		}

		protected virtual void Update()
		{
			var tables = GameMatch.instance.gamestate.tables;

			// A missing health row also skips the jump and landing checks.
			if(!tables.health.Exists(avatarDescription.id))
				return;

			var health = tables.health.GetCopy(avatarDescription.id);

			HealthUpdate(health);

			if (lastHp == -1)
			{
				lastHp = health.hp;
				// Returning here skips the jump and landing checks on that first frame too.
				return;
			}
			if (health.hp != lastHp)
			{
				HealthChanged(health, lastHp);
				lastHp = health.hp;
			}

			//Play clip if last chat state tick is different
			if (lastChatStateTime < avatarDescription.lastCharStateTick)
			{
				//play jump sound
				if (prevCharState.ground == CharacterState.Ground.Ground &&
					avatarDescription.charState.ground == CharacterState.Ground.Air &&
					avatarDescription.charState.whyInAir == CharacterState.AirReason.BecauseJumped)
				{
					// A jump sound needs a Ground to Air change whose air reason is BecauseJumped;
					// other air reasons stay silent.
					jumpSound.AudioHandle.Play();
				}

				//play landing sound
				if (prevCharState.ground == CharacterState.Ground.Landing || prevCharState.ground == CharacterState.Ground.Air)
				{
					if (avatarDescription.charState.ground == CharacterState.Ground.Ground)
					{
						landingSound.AudioHandle.Play();
					}
				}

				// Saving the state and tick after both checks makes later frames ignore this state
				// until the tick advances again.
				prevCharState = avatarDescription.charState;
				lastChatStateTime = avatarDescription.lastCharStateTick;
			}
		}

		// Virtual method to allow derived classes to specialize audio setup.
		protected virtual void InitSound()
		{
			jumpHandle.MixerGroup = MixerGroupManager.GetThirdPersonGroup(MixerGroupManager.Group.Jump);
			landinfHandle.MixerGroup = MixerGroupManager.GetThirdPersonGroup(MixerGroupManager.Group.Jump);

			jumpSound = new AudioEvent3DParent(jumpHandle, gameObject);
			landingSound = new AudioEvent3DParent(landinfHandle, gameObject);

			receiveDamageSound = new AudioEvent3DParent(
				new MultipleAudioHandle(AudioClipStore.Add("receive_damage", ResourceType.General, 1, false), MixerGroupManager.GetGroup(MixerGroupManager.Group.ReceiveDamage)), gameObject);

			deathSound = new MultipleAudioHandle(AudioClipStore.Add("player_death", ResourceType.General, 3, false), MixerGroupManager.GetThirdPersonGroup(MixerGroupManager.Group.PlayerDeath));
		}

		// Virtual method to allow derived classes to specialize health tracking.
		protected virtual void HealthUpdate(Health health) { }

		// Virtual method to allow derived classes to specialize health change.
		protected virtual void HealthChanged(Health health, int oldHp)
		{
			// Only hp drops of the local avatar play the damage sound; gains and other avatars'
			// losses are silent.
			if (oldHp > health.hp && this.avatarDescription.id == GameMatch.instance.localAvatarID)
			{
				receiveDamageSound.AudioHandle.Play();
			}
		}

		// Virtual method to allow derived classes to specialize death sound playing.
		public virtual void PlayDeathSound()
		{
			AudioEvent3DPos deathEvent = AudioEvent3DPos.Create(deathSound, transform.position);
			deathEvent.AudioHandle.Play();
		}
	}
}
