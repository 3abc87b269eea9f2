/*
 * Shows name tags above other avatars and leaves death markers where allied avatars disappeared.
 * It also records which avatar the local camera is aiming at. Each frame, the closure resets
 * everything if the local avatar has changed and recomputes the local team. It then compares its
 * nick table with the game-state avatar table. Added avatars are joined to their client and
 * account to fill a nick, and deleted ones hide their nick. A raycast then sets
 * AvatarUnderCrosshairId. The public remove methods hide death markers outside the frame loop.
 */
using System;
using Common;
using ES;
using Common.Game;
using GameClient.Player;
using GameClient.UI.HUD;
using UnityEngine;

namespace GameClient.Managers.Game
{
	public class PlayerNickManager : Manager
	{
		public AvatarManager AvatarManager { get; private set; }

		/// <summary>
		/// Id of the avatar hit by the local camera ray this frame, or 0 when the ray hits no
		/// avatar.
		/// </summary>
		public ulong AvatarUnderCrosshairId;

		private struct NickHandle : IComponent
		{
			public NickAbove nick;
		}

		private struct DeathMarkerHandle : IComponent
		{
			public DeathMarker marker;
		}

		private class NickHandles : TableSet<NickHandles>
		{
			public Table<NickHandle> nickAbove;
			public Table<DeathMarkerHandle> deathMarker;
		}

		/// <summary>
		/// nickAbove is keyed by avatar id. deathMarker is keyed by the id of an allied avatar
		/// whose nick was removed.
		/// </summary>
		private NickHandles handlers = new NickHandles();

		private ulong prevLocalAvatar = 0;
		/// <summary>
		/// Team of the local avatar's client, or 0 while there is no local avatar. New nicks
		/// compare against it to set IsAlly.
		/// </summary>
		private ulong avatarTeam = 0;

		private readonly Action updateManager;

		public PlayerNickManager(GameMatch gameMatch, QueryExecutor queryExecutor) : base(gameMatch)
		{
			name = "PlayerNickManager";

			updateManager = MakeProcessorUpdateManager(queryExecutor);

			AvatarManager = gameMatch.GetManager<AvatarManager>();
		}

		public override void FrameUpdate()
		{
			updateManager();
		}

		private Action MakeProcessorUpdateManager(QueryExecutor queryExecutor)
		{
			var queryAll = new Query()
				.Join<NickHandles>()
				.Components<NickHandle>(ts => ts.nickAbove)
				.Prepare(queryExecutor);

			var queryDeathMarker = new Query()
				.Join<NickHandles>()
				.Components<DeathMarkerHandle>(ts => ts.deathMarker)
				.Prepare(queryExecutor);

			var queryAdd = new Query()
				.Join<CompareTables>()
				.Components<CompareComponent>(ts => ts.added)
				.Join<GameStateTables>()
				.Components<Common.Game.Avatar>(ts => ts.avatar)
				.Join<GameStateTables>(ts => ts.avatar, c => c.client)
				.Components<Client>(ts => ts.client)
				.Join<UserTables>(ts => ts.client, c => c.user)
				.Components<Account>(ts => ts.account)
				.Prepare(queryExecutor);

			var queryDel = new Query()
				.Join<CompareTables>()
				.Components<CompareComponent>(ts => ts.deleted)
				.Join<NickHandles>()
				.Components<NickHandle>(ts => ts.nickAbove)
				.Prepare(queryExecutor);

			return () =>
			{
				// On a change of local avatar, all nicks and death markers are hidden and both
				// tables are emptied. Ally status depends on the local team, so every nick has to
				// be rebuilt.
				if (prevLocalAvatar != gameMatch.localAvatarID)
				{
					queryAll.Exec(handlers, (ulong handleId, ref NickHandle handle) =>
					{
						handle.nick.gameObject.SetActive(false);
					});

					queryDeathMarker.Exec(handlers, (ulong handleId, ref DeathMarkerHandle handle) =>
					{
						handle.marker.gameObject.SetActive(false);
					});

					handlers.nickAbove.Clear();
					handlers.deathMarker.Clear();

					prevLocalAvatar = gameMatch.localAvatarID;

					if(gameMatch.localAvatarID != 0)
					{
						// Looks up the local avatar's client, then that client's team.
						var localClientId = gameMatch.gamestate.tables.avatar.GetCopy(gameMatch.localAvatarID).client;

						avatarTeam = gameMatch.gamestate.tables.client.GetCopy(localClientId).team;
					}
					else
					{
						avatarTeam = 0;
					}

					handlers.Commit();
				}

				// With no local avatar, nothing more runs this frame, so AvatarUnderCrosshairId
				// keeps its last value.
				if(gameMatch.localAvatarID == 0)
				{
					return;
				}

				// distribute "nickAbove" components to new entities
				var state = gameMatch.gamestate;
				state.comparer.Compare(handlers.nickAbove, state.tables.avatar, false);

				if (!state.comparer.tables.added.Empty())
				{
					// Joins each added id to its avatar, the avatar's client, and that client's
					// user account in profiles.
					queryAdd.Exec(state.comparer.tables, state.tables, state.tables, state.profiles,
						(ulong addId, ref CompareComponent add, ulong avatarId, ref Common.Game.Avatar avatar, ulong clientId, ref Client client, ulong userId, ref Account user) =>
						{
							// The local avatar gets no nick of its own.
							if (gameMatch.localAvatarID != addId)
							{
								var avatarDescription = AvatarManager.GetAvatarDescription(avatarId);

								// Avatars that have no description are skipped and get no handler
								// row.
								if (avatarDescription == null)
								{
									return;
								}

								var nickAbove = avatarDescription.nickAbove;

								nickAbove.IsAlly = client.team == avatarTeam;
								nickAbove.IsSelf = avatar.client == gameMatch.localClientID;

								var nickName = user.login;
								// Logins longer than 12 characters are cut short. For example, a
								// 15-character login shows only its first 12 characters.
								if(nickName.Length > 12)
								{
									nickName = nickName.Substring(0, 12);
								}

								nickAbove.Name = nickName;
								nickAbove.AvatarId = avatarId;
								nickAbove.Manager = this;
								nickAbove.AvatarManager = AvatarManager;
								nickAbove.AvatarDescription = avatarDescription;
								nickAbove.gameObject.SetActive(true);

								handlers.nickAbove.Add(avatarId, new NickHandle() { nick = nickAbove });
							}
						});
				}

				// deactivate "nickAbove" components of deleted entities
				if (!state.comparer.tables.deleted.Empty())
				{
					var deleter = handlers.GetDeferredDeleter(handlers.nickAbove);

					queryDel.Exec(gameMatch.gamestate.comparer.tables, handlers,
						(ulong delId, ref CompareComponent del, ulong handleId, ref NickHandle handle) =>
						{
							handle.nick.gameObject.SetActive(false);
							deleter.Delete(handleId);
							// A death marker is left only for an ally other than the local avatar,
							// and only while a local avatar exists.
							if (gameMatch.localAvatarID != 0 && gameMatch.localAvatarID != delId && handle.nick.IsAlly)
							{
								var deathMarker = handle.nick.AvatarDescription.deathMarker;

								var rectTransform = deathMarker.GetComponent<RectTransform>();
								// Reparenting under the overlay with an identity local transform
								// resets any offset, rotation or scale the marker had before.
								rectTransform.SetParent(GuiManager.GameOverlayParent);
								rectTransform.localPosition = Vector3.zero;
								rectTransform.localRotation = Quaternion.identity;
								rectTransform.localScale = Vector3.one;

								deathMarker.Id = handleId;
								deathMarker.Manager = this;
								deathMarker.AvatarManager = AvatarManager;
								// Placed 0.8 units above the nick's last position.
								deathMarker.Position = handle.nick.NickPosition + Vector3.up * 0.8f;
								deathMarker.gameObject.SetActive(true);

								// AddReplace overwrites an existing row for the same id instead of
								// adding a second one.
								handlers.deathMarker.AddReplace(handleId, new DeathMarkerHandle() { marker = deathMarker });
							}
						});

					handlers.Commit();
				}

				var c = AvatarManager.LocalAvatarCamera;

				RaycastHit hit;
				// Casts 20 units along the camera's forward axis against layers 0 and 11 (mask 1 |
				// 1 << 11 = 2049). If the hit collider has an AvatarDescription, its id is taken.
				if (c != null && UnityEngine.Physics.Raycast(c.transform.position, c.transform.forward, out hit, 20f, 1 | 1 << 11))
				{
					var avDesc = hit.collider.gameObject.GetComponent<AvatarDescription>();
					if (avDesc != null)
					{
						AvatarUnderCrosshairId = avDesc.id;
						return;
					}
				}

				AvatarUnderCrosshairId = 0;
			};
		}

		public void RemoveDeathMarkers()
		{
			// Hides every marker by walking the table's data array up to count, then empties the
			// table.
			for (var i = 0; i < handlers.deathMarker.count; i++)
			{
				handlers.deathMarker.data[i].marker.gameObject.SetActive(false);
			}
			handlers.deathMarker.Clear();
		}

		public void RemoveDeathMarker(ulong id)
		{
			var handle = default(DeathMarkerHandle);
			// Unknown ids are ignored. Here the row is deleted at once, not deferred as in the
			// frame update.
			if (handlers.deathMarker.TryGetCopy(id, ref handle))
			{
				handle.marker.gameObject.SetActive(false);
				handlers.deathMarker.Delete(id);
			}
		}
	}
}
