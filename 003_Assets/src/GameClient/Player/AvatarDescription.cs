/*
 * Tracks per-avatar client state and marks enemies and one selected victim by rewriting the
 * stencil settings on every renderer's material. The static victim field is shared by all
 * instances, so setting isVictim on one avatar changes another's shader: the previous victim drops
 * back to the mask shader. Each frame, remote avatars copy position and target rotation from the
 * match display tables, and LateUpdate clears landingSpeed.
 */
using Common;
using GameClient.UI.HUD;
using System.Collections.Generic;
using Common.Game;
using UnityEngine;
using GameClient.Inventory.Loaders;

namespace GameClient.Player
{
	public class AvatarDescription : Character
	{
		public int lastShotTick;
		public int tick;
		public ulong clientID;
		public ulong team;
		public int nextTracerTick;
		/// <summary>
		/// Tick of the latest charState; PlayerSoundController compares it with its own stored tick
		/// so each new state plays its jump or landing sound once.
		/// </summary>
		public int lastCharStateTick;
		public CharacterState charState;
		public bool isLocalAvatar;
		public float landingSpeed;
		public bool isDefault;
		public CapsuleCollider capsuleCollider;
		public NickAbove nickAbove;
		public DeathMarker deathMarker;
		public List<Renderer> renderers = new List<Renderer>();
		public List<WeaponDescription> weaponDescriptions = new List<WeaponDescription>();
		public GameObject aimObject;

		/// <summary>
		/// Target rotation where interpolation will try to move avatar.
		/// </summary>
		public Quaternion targetRotation;

		/// <summary>
		/// Current rotation of avatar.
		/// </summary>
		public Quaternion currentRotation;

		/// <summary>
		/// If true, then this avatar is different team when compared with local player's team.
		/// </summary>
		private bool isEnemyForLocalClient;
		public bool isEnemy
		{
			get { return isEnemyForLocalClient; }
			set
			{
				// Setting isEnemy always clears this avatar as victim, even when the value does
				// not change.
				if (victim == this)
					victim = null;

				if (isEnemyForLocalClient != value)
				{
					isEnemyForLocalClient = value;
					if (this.isEnemyForLocalClient)
						this.SetMaskShader();
					else
						this.SetStandardShader();
				}
			}
		}

		/// <summary>
		/// If true, then this avatar is currently anchor target in camera for local player/camera.
		/// </summary>
		public bool isVictim
		{
			get { return this == victim; }
			set
			{
				// Un-selecting restores the mask shader, not the standard one, whatever the
				// avatar's enemy status.
				if (this == victim && !value)
				{
					this.SetMaskShader();
					victim = null;
				}
				else if (this != victim)
				{
					if (value)
					{
						// Only one victim exists at a time; a true value on the current victim, or
						// false on another avatar, changes nothing.
						if (victim != null)
							victim.SetMaskShader();

						victim = this;
						this.SetFillMaskShader();
					}
				}
			}
		}

		/// <summary>
		/// Resets effects set to this avatar.
		/// </summary>
		public void Reset()
		{
			if (victim == this)
				victim = null;

			this.SetStandardShader();
		}

		/// <summary>
		/// Reference to head bone avatar model;
		/// </summary>
		public Transform HeadBone { get; set; }

		/// <summary>
		/// Currently selected target shooting victim.
		/// </summary>
		public static AvatarDescription victim;

		private void SetMaskShader()
		{
			for (int i = 0; i < renderers.Count; ++i)
			{
				// Renderer.material gives this renderer its own material instance, so only this
				// avatar's materials change.
				Material imr = renderers[i].material;

				imr.SetInt("_StencilRef", 2);
				imr.SetInt("_StencilWriteMask", 2);
				imr.SetInt("_StencilCompFunc", (int)UnityEngine.Rendering.CompareFunction.Always);
				imr.SetInt("_StencilPassOp", (int)UnityEngine.Rendering.StencilOp.Replace);
				// Queue 2013 draws these materials after the queue 2000 set by SetStandardShader.
				imr.renderQueue = 2013;
			}
		}

		private void SetFillMaskShader()
		{
			for (int i = 0; i < renderers.Count; ++i)
			{
				Material imr = renderers[i].material;

				imr.SetInt("_StencilRef", 6);
				imr.SetInt("_StencilWriteMask", 6);
				imr.SetInt("_StencilCompFunc", (int)UnityEngine.Rendering.CompareFunction.Always);
				imr.SetInt("_StencilPassOp", (int)UnityEngine.Rendering.StencilOp.Replace);
				imr.renderQueue = 2013;
			}
		}

		private void SetStandardShader()
		{
			for (int i = 0; i < renderers.Count; ++i)
			{
				Material imr = renderers[i].material;

				imr.SetInt("_StencilRef", 0);
				imr.SetInt("_StencilWriteMask", 0);
				imr.SetInt("_StencilCompFunc", (int)UnityEngine.Rendering.CompareFunction.Always);
				imr.SetInt("_StencilPassOp", (int)UnityEngine.Rendering.StencilOp.Replace);
				imr.renderQueue = 2000;
			}
		}

		private void Update()
		{
			if (!isLocalAvatar && GameMatch.instance.displayTables.transformation.Exists(id))
			{
				Transformation transformation = GameMatch.instance.displayTables.transformation.GetCopy(id);

				transform.position = Geom.ToUnity(transformation.position);
				targetRotation = Geom.ToUnity(transformation.rotation);

				// The transform takes currentRotation, which this method does not change; the
				// table rotation goes only into targetRotation.
				transform.rotation = currentRotation;
			}
		}

		private void LateUpdate()
		{
			landingSpeed = 0.0f;
		}
	}
}
