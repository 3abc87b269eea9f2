/*
 * Specializes the player sound controller for the local first-person view, building sounds as
 * listener events rather than events parented to the avatar, and adding breathing tied to health.
 * The base Awake creates the jump and landing handles before calling InitSound here, which moves
 * them to first-person mixer groups. The base Update then feeds each frame's health row to
 * HealthUpdate and each hp change to HealthChanged.
 */
using GameClient.Audio;
using Common;
using Common.Game;
using GameClient.Resources;

namespace GameClient.Player
{
	public class FirstPersonPlayerSoundController : PlayerSoundController
	{
		private LoopAudioHandle breathHandle;
		private AudioEvent breathClip;
		private AudioEvent breathOutClip;
		
		protected override void HealthUpdate(Health health)
		{
			base.HealthUpdate(health);

			// With maxHp 100, hp 9 plays the breathing clip and hp 10 or more finishes the loop;
			// this runs on every frame that has a health row.
			if (health.hp < health.maxHp * 0.1f)
			{
				breathClip.AudioHandle.Play();
			}
			else
			{
				breathHandle.FinishLoop();
			}
		}

		protected override void HealthChanged(Health health, int oldHp)
		{
			base.HealthChanged(health, oldHp);

			// Plays when a change brings hp back to exactly maxHp.
			if (health.hp == health.maxHp)
				breathOutClip.AudioHandle.Play();
		}

		private void OnDestroy()
		{
			breathHandle.FinishLoop();
		}

		// Virtual method to allow derived classes to specialize audio setup.
		protected override void InitSound()
		{
			jumpHandle.MixerGroup = MixerGroupManager.GetFirstPersonGroup(MixerGroupManager.Group.Jump);
			landinfHandle.MixerGroup = MixerGroupManager.GetFirstPersonGroup(MixerGroupManager.Group.Jump);

			breathHandle = new LoopAudioHandle(AudioClipStore.Add("player_breathe", ResourceType.General, 1, false), MixerGroupManager.GetGroup(MixerGroupManager.Group.ReceiveDamage));
			breathClip = new AudioEvent3DListener(breathHandle);
			breathOutClip = new AudioEvent3DListener(new MultipleAudioHandle(AudioClipStore.Add("player_breathe_out", ResourceType.General, 1, false), MixerGroupManager.GetGroup(MixerGroupManager.Group.ReceiveDamage)));

			jumpSound = new AudioEvent3DListener(jumpHandle);
			landingSound = new AudioEvent3DListener(landinfHandle);

			receiveDamageSound = new AudioEvent3DListener(
				new MultipleAudioHandle(AudioClipStore.Add("receive_damage", ResourceType.General, 1, false), MixerGroupManager.GetGroup(MixerGroupManager.Group.ReceiveDamage)));

			deathSound = new SingleAudioHandle(AudioClipStore.Add("player_death", ResourceType.General, 3, false), MixerGroupManager.GetFirstPersonGroup(MixerGroupManager.Group.PlayerDeath));
		}

		// Virtual method to allow derived classes to specialize death sound playing.
		public override void PlayDeathSound()
		{
			AudioEvent3DListener deathEvent = AudioEvent3DListener.Create(deathSound);
			deathEvent.AudioHandle.Play();
		}
	}
}
