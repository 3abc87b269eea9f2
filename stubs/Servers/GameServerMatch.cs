// Stand-in for a match of the game's game server: its own GameStateTables and MatchStateTables, one client and one
// avatar per player (spawned on Hello and on a RESPAWN command), the players' commands applied in the plainest way
// (look from yaw and pitch, a step along the look for the movement buttons, a shot off the clip on Fire1, a reload from
// the inventory on Reload), and what the client needs sent in fragments while its acknowledged versions are behind:
// profiles, physics description, items, cards, match state and the state of every tick (whole, or the difference from
// the last state the client acknowledged). The match is active until the end of the match settings' duration (the match
// state's switch time); then it reports the players' results to the lobby (LobbyServer.MatchEnded), takes the avatars
// off the field and sends MatchResult with their possessions' health after the match.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using BEPUutilities;
using Common;
using Common.Game;
using Common.Game.Commands;
using Common.Game.Input;
using Common.Game.Protocol;
using ES;

namespace Servers
{
	public class GameServerMatch
	{
		public const float DefaultDuration = 300;

		public const int FragmentSize = 1000;
		public const int HistoryCount = 64;
		public const int ClipSize = 30;
		public const int InventoryAmmo = 90;
		public const int RespawnDelay = Ticks.PerSecond * 3;
		public const float WalkSpeed = 4, RunSpeed = 6;

		public class Player
		{
			public IPEndPoint address;
			public ulong userId;
			public ulong sessionKey;
			public ulong client;
			public ulong avatar;
			public UserTables profile;
			public uint packetsSent, packetsReceived;
			public int lastAcceptedCommandTime;
			public int lateCommands;
			public int ackState, ackProfiles, ackPhysics, ackItems, ackCards, ackMatch, ackAchievements = 1;
			public Buttons prevButtons;
			public int kills;
		}

		readonly GameServer server;
		readonly LobbyServer lobby;
		public readonly ulong matchId;
		public readonly GameStateTables tables = new GameStateTables();
		public readonly MatchStateTables matchState = new MatchStateTables();
		public readonly UserTables profiles = new UserTables();
		public readonly PhyDescTables physics = new PhyDescTables();
		public readonly List<Player> players = new List<Player>();
		readonly GameStateTables[] history = new GameStateTables[HistoryCount];
		readonly int[] historyTime = new int[HistoryCount];
		readonly TablePacker tablePacker = new TablePacker();
		readonly byte[] packBuffer = new byte[1 << 20];
		public int gameTime;
		int endTime;
		int resultTicks = -1;

		public GameServerMatch(GameServer server, LobbyServer lobby, ulong matchId, float duration)
		{
			this.server = server;
			this.lobby = lobby;
			this.matchId = matchId;
			for (int i = 0; i < HistoryCount; i++)
			{
				history[i] = new GameStateTables();
				historyTime[i] = -1;
			}
			tables.gameEntity.nextID = 1;
			tablePacker.columnPatcher.users = profiles;
			tablePacker.columnPatcher.items = lobby.catalogue.items;
			tablePacker.columnPatcher.cards = lobby.catalogue.cards;
			matchState.matchSettings.Add(1, new MatchSettings { matchDuration = duration, mimimumAvatarsToStart = 1 });
			endTime = (int)(duration * 1000 / GameServer.TickMs);
			matchState.matchState.Add(1, new MatchState { matchMode = MatchMode.ACTIVE, matchModeSwitchTime = endTime });
			matchState.team.Add(1, new Team { mask = 1 });
			matchState.teamScore.Add(1, new TeamScore());
			matchState.teamScore.Add(2, new TeamScore());
			matchState.Version = 2;
			physics.Version = 2;
		}

		public void Receive(IPEndPoint address, ulong userId, ulong sessionKey, object message, byte[] buffer, int offset, int length)
		{
			var player = players.FirstOrDefault(p => p.userId == userId);
			if (message is C2GS.Hello)
			{
				if (player == null)
					player = Join(userId, sessionKey);
				player.address = address;
				player.sessionKey = sessionKey;
			}
			if (player == null || player.sessionKey != sessionKey)
				return;
			player.packetsReceived++;

			if (message is C2GS.Acknowledge)
			{
				var ack = (C2GS.Acknowledge)message;
				player.ackState = ack.lastStateTime;
				player.ackProfiles = ack.profileVersion;
				player.ackPhysics = ack.physicsVersion;
				player.ackItems = ack.itemsVersion;
				player.ackCards = ack.cardsVersion;
				player.ackMatch = ack.matchResultVersion;
				player.ackAchievements = ack.achievementVersion;
			}
			else if (message is C2GS.Command)
			{
				var header = (C2GS.Command)message;
				player.ackState = Math.Max(player.ackState, header.lastStateTime);
				var packer = new BitPacker(buffer, offset, offset + length);
				var command = new Command();
				for (int i = 0; i < header.length; i++)
				{
					command.Unpack(packer);
					if (command.time <= player.lastAcceptedCommandTime)
						continue;
					Apply(player, command);
					player.lastAcceptedCommandTime = command.time;
				}
			}
		}

		Player Join(ulong userId, ulong sessionKey)
		{
			var player = new Player { userId = userId, sessionKey = sessionKey, profile = new UserTables() };
			lock (lobby.accounts)
			{
				var account = lobby.accounts.Get(userId);
				if (account != null)
					player.profile.Copy(account);
			}
			profiles.Merge(player.profile);
			profiles.Version++;

			player.client = tables.gameEntity.Next();
			tables.client.Add(player.client, new Client { team = 1, user = userId });
			matchState.totalScore.Add(player.client, new ClientScore());
			matchState.liveScore.Add(player.client, new ClientScore());
			matchState.Version++;
			tables.allowRespawn.Add(player.client, new AllowRespawn { afterTime = gameTime });
			players.Add(player);
			Console.WriteLine("Game server: user " + userId + " joined match " + matchId + " as client " + player.client);
			return player;
		}

		// the avatar of a player with its loadout, the items equipped in it, its character sheet card and its weapon (the
		// equipped primary, else secondary, weapon), on the ground at the origin (on a RESPAWN command when respawn is allowed)
		void Spawn(Player player)
		{
			var avatar = tables.gameEntity.Next();
			tables.avatar.Add(avatar, new Avatar { client = player.client, team = 1 });
			if (player.profile.loadout.count > 0)
			{
				var loadout = player.profile.loadout.ids[0];
				tables.avatarLoadout.Add(avatar, new AvatarLoadout { loadout = loadout });
				var possession = new Possession();
				for (int i = 0; i < player.profile.equipped.count; i++)
				{
					var equipped = player.profile.equipped.data[i];
					if (equipped.loadout == loadout && player.profile.possession.TryGetCopy(equipped.possession, ref possession))
						tables.equippedItem.Add(tables.gameEntity.Next(), new EquippedItem { avatar = avatar, item = possession.item, slot = equipped.slot });
				}
			}
			var weapon = tables.equippedItem.First(e => e.avatar == avatar && e.slot == EquipmentSlot.PrimaryWeapon);
			if (weapon == 0)
				weapon = tables.equippedItem.First(e => e.avatar == avatar && e.slot == EquipmentSlot.SecondaryWeapon);
			if (weapon == 0)
				weapon = tables.gameEntity.Next();
			var sheet = lobby.catalogue.cards.baseCharacterSheetParams.GetCopy(lobby.catalogue.characterSheet);
			tables.characterSheet.Add(avatar, new CharacterSheet { card = lobby.catalogue.characterSheet });
			tables.character.Add(avatar, new Character());
			tables.transformation.Add(avatar, new Transformation { position = new Vector3(0, 0, 0), rotation = new Quaternion(0, 0, 0, 1) });
			tables.look.Add(avatar, new Look { dir = new Vector3(0, 0, 1), rotation = new Quaternion(0, 0, 0, 1) });
			tables.health.Add(avatar, new Health { hp = (int)sheet.health, maxHp = (int)sheet.health });
			tables.bodyVelocity.Add(avatar, new BodyVelocity());
			tables.barrelDirection.Add(avatar, new BarrelDirection { gunDirection = new Vector3(0, 0, 1), gunHeight = sheet.avatarHeight });
			tables.weapon.Add(weapon, new Common.Game.Weapon { owner = avatar });
			tables.weaponAmmo.Add(weapon, new WeaponAmmo { ammoInClip = ClipSize, ammoInInventory = InventoryAmmo });
			tables.currentWeapon.Add(avatar, new CurrentWeapon { weapon = weapon });
			tables.allowRespawn.Delete(player.client);
			player.avatar = avatar;
		}

		// the avatar, its equipped items and its weapon leave the match field
		void Remove(Player player)
		{
			var weapon = tables.currentWeapon.GetCopy(player.avatar).weapon;
			tables.weapon.Delete(weapon);
			tables.weaponAmmo.Delete(weapon);
			foreach (var table in new ITable[] { tables.avatar, tables.avatarLoadout, tables.characterSheet, tables.character, tables.transformation, tables.look, tables.health, tables.bodyVelocity, tables.barrelDirection, tables.currentWeapon })
				table.Delete(player.avatar);
			var avatar = player.avatar;
			tables.equippedItem.RemoveAll(e => e.avatar == avatar);
			player.avatar = 0;
		}

		// the avatar leaves the match field: a death, respawn allowed after the delay
		void Die(Player player)
		{
			Remove(player);
			tables.allowRespawn.Add(player.client, new AllowRespawn { afterTime = gameTime + RespawnDelay });
			var score = matchState.totalScore.GetCopy(player.client);
			score.deaths++;
			matchState.totalScore.AddReplace(player.client, ref score);
			matchState.Version++;
		}

		// the plainest rules: look, a step, a shot, a reload, a respawn
		void Apply(Player player, Command command)
		{
			if (player.avatar == 0)
			{
				var allow = new AllowRespawn();
				if ((command.buttons & Buttons.RESPAWN) != 0 && tables.allowRespawn.TryGetCopy(player.client, ref allow) && allow.afterTime <= gameTime)
					Spawn(player);
				return;
			}
			if (!command.alive)
				return;
			if ((command.buttons & Buttons.Leave) != 0)
			{
				Die(player);
				return;
			}

			var avatar = player.avatar;
			float yaw = command.yaw * (float)Math.PI / 180, pitch = command.pitch * (float)Math.PI / 180;
			var rotation = new Quaternion(0, (float)Math.Sin(yaw / 2), 0, (float)Math.Cos(yaw / 2));
			var dir = new Vector3((float)(Math.Sin(yaw) * Math.Cos(pitch)), (float)-Math.Sin(pitch), (float)(Math.Cos(yaw) * Math.Cos(pitch)));
			tables.look.AddReplace(avatar, new Look { dir = dir, rotation = rotation });
			var barrel = tables.barrelDirection.GetCopy(avatar);
			barrel.gunDirection = dir;
			barrel.observeTime = command.observeTime;
			tables.barrelDirection.AddReplace(avatar, ref barrel);

			var t = tables.transformation.GetCopy(avatar);
			float forward = ((command.buttons & Buttons.Forward) != 0 ? 1 : 0) - ((command.buttons & Buttons.Back) != 0 ? 1 : 0);
			float side = ((command.buttons & Buttons.Right) != 0 ? 1 : 0) - ((command.buttons & Buttons.Left) != 0 ? 1 : 0);
			float step = ((command.buttons & Buttons.Fast) != 0 ? RunSpeed : WalkSpeed) * GameServer.TickMs / 1000f;
			float sin = (float)Math.Sin(yaw), cos = (float)Math.Cos(yaw);
			var velocity = new Vector3((forward * sin + side * cos) * step, 0, (forward * cos - side * sin) * step);
			t.position = new Vector3(t.position.X + velocity.X, t.position.Y, t.position.Z + velocity.Z);
			t.rotation = rotation;
			tables.transformation.AddReplace(avatar, ref t);
			tables.bodyVelocity.AddReplace(avatar, new BodyVelocity { linearVelocity = new Vector3(velocity.X * Ticks.PerSecond, 0, velocity.Z * Ticks.PerSecond) });

			var pressed = command.buttons & ~player.prevButtons;
			player.prevButtons = command.buttons;
			var weapon = tables.currentWeapon.GetCopy(avatar).weapon;
			var ammo = tables.weaponAmmo.GetCopy(weapon);
			if ((command.buttons & Buttons.Fire1) != 0 && ammo.ammoInClip > 0)
			{
				ammo.ammoInClip--;
				var score = matchState.totalScore.GetCopy(player.client);
				score.shots++;
				matchState.totalScore.AddReplace(player.client, ref score);
				matchState.Version++;
			}
			if ((pressed & Buttons.Reload) != 0)
			{
				uint load = Math.Min(ClipSize - ammo.ammoInClip, ammo.ammoInInventory);
				ammo.ammoInClip += load;
				ammo.ammoInInventory -= load;
			}
			tables.weaponAmmo.AddReplace(weapon, ref ammo);
		}

		// one tick: time, the end of the match, what each player is behind on; true when the match is over
		public bool Tick()
		{
			gameTime++;
			history[gameTime % HistoryCount].Copy(tables);
			historyTime[gameTime % HistoryCount] = gameTime;

			if (resultTicks < 0 && gameTime >= endTime)
				End();

			foreach (var player in players)
			{
				if (player.address == null)
					continue;
				if (resultTicks >= 0)
				{
					SendResult(player);
					continue;
				}
				if (player.ackProfiles != profiles.Version)
					SendFragments(player, new GS2C.Profiles { tablesVersion = profiles.Version }, Pack(profiles));
				if (player.ackPhysics != physics.Version)
					SendFragments(player, new GS2C.PhysicsDesc { tablesVersion = physics.Version }, Pack(physics));
				if (player.ackItems != lobby.catalogue.items.Version)
					SendFragments(player, new GS2C.Items { tablesVersion = lobby.catalogue.items.Version }, Pack(lobby.catalogue.items));
				if (player.ackCards != lobby.catalogue.cards.Version)
					SendFragments(player, new GS2C.Cards { tablesVersion = lobby.catalogue.cards.Version }, Pack(lobby.catalogue.cards));
				if (player.ackMatch != matchState.Version)
					SendFragments(player, new GS2C.MatchState { tablesVersion = matchState.Version }, Pack(matchState));
				SendState(player);
			}
			return resultTicks >= 0 && --resultTicks < 0;
		}

		// the state of this tick: the difference from the state the player acknowledged, if still held, or whole
		void SendState(Player player)
		{
			int ack = player.ackState;
			var packer = new BitPacker(packBuffer);
			if (ack > 0 && ack < gameTime && historyTime[ack % HistoryCount] == ack)
				TableSetPacker.Diff(tablePacker, history[ack % HistoryCount], tables, packer);
			else
			{
				ack = 0;
				TableSetPacker.PackFull(tables, packer);
			}
			SendFragments(player, new GS2C.FullState
			{
				ackVersion = ack,
				gameTime = gameTime,
				lastAcceptedCommandTime = player.lastAcceptedCommandTime,
				lateCommandsCount = player.lateCommands,
				profilesVersion = profiles.Version,
				tablesVersion = gameTime
			}, packer.Length);
		}

		int Pack<T>(T ts) where T : TableSet<T>, new()
		{
			var packer = new BitPacker(packBuffer);
			TableSetPacker.PackFull(ts, packer);
			return packer.Length;
		}

		void SendFragments(Player player, GS2C.Message message, int size)
		{
			int total = Math.Max(1, (size + FragmentSize - 1) / FragmentSize);
			message.totalFragments = (byte)total;
			for (int i = 0; i < total; i++)
			{
				message.fragment = (byte)i;
				message.packetsSent = ++player.packetsSent;
				message.packetsReceived = player.packetsReceived;
				server.Send(player.address, message, packBuffer, i * FragmentSize, Math.Min(FragmentSize, size - i * FragmentSize));
			}
		}

		// the end: the players' results to the lobby (which awards them), their avatars off the field, MatchResult sent for a second
		void End()
		{
			var best = matchState.totalScore.data.Take(matchState.totalScore.count).Select(s => s.score).DefaultIfEmpty(0).Max();
			foreach (var player in players)
			{
				var score = matchState.totalScore.GetCopy(player.client);
				var kills = new Dictionary<ulong, int>();
				if (player.kills > 0 && player.profile.possession.count > 0)
					kills[player.profile.possession.data[0].item] = player.kills;
				lobby.MatchEnded(player.userId, matchId, score.score >= best, kills);
				lock (lobby.accounts)
				{
					var account = lobby.accounts.Get(player.userId);
					if (account != null)
						player.profile.possessionHealth.Copy(account.possessionHealth);
				}
				Console.WriteLine("Game server: match " + matchId + " over for user " + player.userId + ", shots " + score.shots);
				// the field is cleared: the last state has no avatar, then MatchResult
				if (player.avatar != 0)
					Remove(player);
				if (player.address != null)
					SendState(player);
			}
			resultTicks = 30;
		}

		void SendResult(Player player)
		{
			var result = new UserTables();
			result.possessionHealth.Copy(player.profile.possessionHealth);
			SendFragments(player, new GS2C.MatchResult { tablesVersion = matchState.Version }, Pack(result));
		}
	}
}
