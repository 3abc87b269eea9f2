/*
 * Each frame, diffs the pending achievement tables against last frame's copy, collects the names
 * of achievements newly awarded to the local client, and queues them as one batch. Batches play
 * one at a time on the GUI canvas using pooled badge images. Each badge fades and scales in at the
 * centre while earlier badges are pushed aside, and after a pause the whole batch fades out and
 * returns to the pool. The Show, Pause and Hide states, driven by accumulated frame time, order
 * these steps.
 */
namespace GameClient.Managers.Game
{
	using GameClient.Resources;
	using GameClient.UI.HUD;
	using System.Collections.Generic;
	using Common.Game;
	using ES;
	using UnityEngine;
	using UnityEngine.UI;

	public class RewardManager : Manager
	{
		/// <summary>
		/// Durations in seconds, compared against actionTime, which sums Time.deltaTime; gap is
		/// added between neighbouring badges in Move.
		/// </summary>
		public float emergeTime = 0.5f;
		public float disappearTime = 0.5f;
		public float showRewardTime = 0.5f;
		public float showRewardListTime = 1.0f;
		public float gap = 10;

		private enum State
		{
			Show,
			Hide,
			Pause
		}

		/// <summary>
		/// Per-name pool entry: the sprite used to build extra instances, and the idle instances
		/// ready for reuse.
		/// </summary>
		private class PoolElement
		{
			public Sprite sprite;
			public Stack<Image> stack;
		}

		private State state;
		/// <summary>
		/// Copy of pendingAchievements from the previous frame, so each diff yields only rows added
		/// since then.
		/// </summary>
		private AchievementTables prevTables = new AchievementTables();
		private Queue<List<string>> rewardsQueue = new Queue<List<string>>();
		private List<Image> currentRewards = new List<Image>();
		private Dictionary<string, PoolElement> pool = new Dictionary<string, PoolElement>();
		private int showedRewards;
		private float actionTime;
		private System.Action updateRewards;
		private Image achievementPrefab;

		public RewardManager(GameMatch gameMatch, QueryExecutor queryExecutor) : base(gameMatch)
		{
			name = "RewardManager";
			updateRewards = MakeProcessorUpdateRewards(queryExecutor);
			achievementPrefab = UnityEngine.Resources.Load<Image>("Prefabs/UI/HUD/Achievement");
			// A name with no entry in hudSprites gets no pool entry, and its processor then skips
			// it, so that badge is never shown.
			AddPoolElement("DoubleKill");
			AddPoolElement("Triplekill");
			AddPoolElement("Four");
			AddPoolElement("Multikill");
			AddPoolElement("Headshot");
			AddPoolElement("Backstab");
			AddPoolElement("InTheAir");
			AddPoolElement("Longshot");
			AddPoolElement("FirstKill");
			AddPoolElement("Assist");
			AddPoolElement("Antikiller");
			AddPoolElement("TeamKill");
			AddPoolElement("Kingslayer");
			AddPoolElement("Comeback");
			AddPoolElement("Zombiekill");
			AddPoolElement("Guardian");
			AddPoolElement("Suicide");
			AddPoolElement("DoubleHeadShot");
			AddPoolElement("Revenge");
			AddPoolElement("Kill");
		}

		public override void FrameUpdate()
		{
			updateRewards();
		}

		/// <summary>
		/// Builds one instance up front and names its GameObject after the key, which is how
		/// PutPoolElement later finds its pool.
		/// </summary>
		private void AddPoolElement(string resourceName)
		{
			var stack = new Stack<Image>(1);
			Sprite sprite;
			if (ResourceManager.hudSprites.TryGetValue(resourceName, out sprite))
			{
				var reward = GameObject.Instantiate(achievementPrefab);
				reward.sprite = sprite;
				reward.SetNativeSize();
				reward.gameObject.name = resourceName;
				stack.Push(reward);
				pool.Add(resourceName, new PoolElement() { sprite = sprite, stack = stack });
			}

		}

		private Image GetPoolElement(string resourceName)
		{
			PoolElement poolElement;

			if (pool.TryGetValue(resourceName, out poolElement))
			{
				// When every instance is in use, for example two identical badges in one batch, a
				// new one is made; it is pushed back on return, so the pool grows to the largest
				// count needed.
				if (poolElement.stack.Count == 0)
				{
					var reward = GameObject.Instantiate(achievementPrefab);
					reward.sprite = poolElement.sprite;
					reward.SetNativeSize();
					reward.gameObject.name = resourceName;
					return reward;
				}

				return poolElement.stack.Pop();
			}

			return null;
		}

		private void PutPoolElement(string resourseName, Image reward)
		{
			// Keyed by the GameObject's name set at creation; the dictionary indexer throws if
			// that name has no entry.
			var poolElement = pool[resourseName];
			poolElement.stack.Push(reward);
		}

		/// <summary>
		/// Prepares a query joining the comparer's added rows with the local client's rows in one
		/// achievement table; the returned closure appends resourceName once per matching row.
		/// </summary>
		private System.Action<List<string>> MakeProcessorUpdateReward<C>(QueryExecutor queryExecutor,
			System.Func<AchievementTables, Table<C>> achievementTable, string resourceName) where C : IComponent, new()
		{
			var queryAdd = new Query()
				.Join<CompareTables>().Components<CompareComponent>(ts => ts.added)
				.Join<AchievementTables>().Components<AwardedClient, C>(ts => ts.awardedClient, c => c.client == gameMatch.localClientID, achievementTable)
				.Prepare(queryExecutor);

			return rewards =>
			{
				if (!pool.ContainsKey(resourceName))
					return;

				var comparer = gameMatch.gamestate.comparer;

				// The comparer is shared by all processors, so each call overwrites the previous
				// result before it is read here.
				comparer.Compare(achievementTable(prevTables), achievementTable(gameMatch.gamestate.pendingAchievements), false);
				if (!comparer.tables.added.Empty())
				{
					queryAdd.Exec(comparer.tables, gameMatch.gamestate.pendingAchievements, (ulong addID, ref CompareComponent compare, ulong achievementID, ref AwardedClient awardedClient, ref C achievement) =>
					{
						rewards.Add(resourceName);
					});
				}
			};
		}

		/// <summary>
		/// Plain kills use their own processor, which runs last and adds "Kill" only if no other
		/// name was collected this frame.
		/// </summary>
		private System.Action<List<string>> MakeProcessorUpdateReward(QueryExecutor queryExecutor, string resourceName)
		{
			var queryAdd = new Query()
				.Join<CompareTables>().Components<CompareComponent>(ts => ts.added)
				.Join<AchievementTables>().Components<AwardedClient, Kill>(ts => ts.awardedClient, c => c.client == gameMatch.localClientID, ts => ts.kill)
				.Prepare(queryExecutor);

			return rewards =>
			{
				if (rewards.Count > 0 || !pool.ContainsKey(resourceName))
					return;

				gameMatch.gamestate.comparer.Compare(prevTables.kill, gameMatch.gamestate.pendingAchievements.kill, false);
				if (!gameMatch.gamestate.comparer.tables.added.Empty())
				{
					queryAdd.Exec(gameMatch.gamestate.comparer.tables, gameMatch.gamestate.pendingAchievements, (ulong addID, ref CompareComponent compare, ulong achievementID, ref AwardedClient awardedClient, ref Kill achievement) =>
					{
						rewards.Add(resourceName);
					});
				}
			};
		}

		private System.Action MakeProcessorUpdateRewards(QueryExecutor queryExecutor)
		{
			var processors = new System.Action<List<string>>[]
			{
				MakeProcessorUpdateReward<DoubleKill>(queryExecutor, ts => ts.doubleKill, "DoubleKill"),
				MakeProcessorUpdateReward<TripleKill>(queryExecutor, ts => ts.tripleKill, "Triplekill"),
				MakeProcessorUpdateReward<QuadrupleKill>(queryExecutor, ts => ts.quadrupleKill, "Four"),
				MakeProcessorUpdateReward<MultiKill>(queryExecutor, ts => ts.multiKill, "Multikill"),
				MakeProcessorUpdateReward<HeadShot>(queryExecutor, ts => ts.headShot, "Headshot"),
				MakeProcessorUpdateReward<BackStab>(queryExecutor, ts => ts.backStab, "Backstab"),
				MakeProcessorUpdateReward<JumpKill>(queryExecutor, ts => ts.jumpkill, "InTheAir"),
				MakeProcessorUpdateReward<FarKill>(queryExecutor, ts => ts.farKill, "Longshot"),
				MakeProcessorUpdateReward<FirstKill>(queryExecutor, ts => ts.firstKill, "FirstKill"),
				MakeProcessorUpdateReward<AssistKill>(queryExecutor, ts => ts.assistKill, "Assist"),
				MakeProcessorUpdateReward<RescueKill>(queryExecutor, ts => ts.rescueKill, "Antikiller"),
				MakeProcessorUpdateReward<TeamKill>(queryExecutor, ts => ts.teamKill, "TeamKill"),
				MakeProcessorUpdateReward<KingSlayer>(queryExecutor, ts => ts.kingSlayer, "Kingslayer"),
				MakeProcessorUpdateReward<ComeBack>(queryExecutor, ts => ts.comeBack, "Comeback"),
				MakeProcessorUpdateReward<ZombieKill>(queryExecutor, ts => ts.zombieKill, "Zombiekill"),
				MakeProcessorUpdateReward<Rescuer>(queryExecutor, ts => ts.rescuer, "Guardian"),
				MakeProcessorUpdateReward<SelfKill>(queryExecutor, ts => ts.suicide, "Suicide"),
				MakeProcessorUpdateReward<DoubleHeadShot>(queryExecutor, ts => ts.doubleHeadShot, "DoubleHeadShot"),
				MakeProcessorUpdateReward<Revenge>(queryExecutor, ts => ts.revenge, "Revenge"),
				MakeProcessorUpdateReward(queryExecutor, "Kill")
			};

			return () =>
			{
				var rewards = new List<string>();
				foreach (var processor in processors)
				{
					processor(rewards);
				}

				if (rewards.Count > 0)
				{
					rewardsQueue.Enqueue(rewards);
				}

				// Copied only after every processor has diffed against the old copy, so the same
				// additions are not reported again next frame.
				prevTables.Copy(gameMatch.gamestate.pendingAchievements);

				if (currentRewards.Count == 0)
				{
					if (rewardsQueue.Count == 0)
						return;

					var rw = rewardsQueue.Dequeue();
					foreach (var reward in rw)
					{
						currentRewards.Add(GetPoolElement(reward));
					}
				}

				actionTime += Time.deltaTime;

				switch (state)
				{
					case State.Show:
						ShowReward();
						break;
					case State.Hide:
						HideRewards();
						break;
					case State.Pause:
						Pause();
						break;
				}
			};
		}

		/// <summary>
		/// Brings in badge number showedRewards at the centre and repositions earlier badges: even
		/// indices end on the left and odd indices on the right, each side stacking outward.
		/// </summary>
		private void ShowReward()
		{
			var currentReward = currentRewards[showedRewards];
			var transform = currentReward.transform as RectTransform;

			if (!transform.parent)
			{
				transform.anchoredPosition = Vector2.zero;
				transform.SetParent(GuiManager.GuiCanvas.transform, false);
			}

			var k = 1f;

			if (actionTime >= emergeTime)
			{
				currentReward.color = new Color(currentReward.color.r, currentReward.color.g, currentReward.color.b, 1f);
				transform.localScale = new Vector3(1f, 1f, 1f);
			}
			else
			{
				// Alpha k*(2-k) eases to 1; scale -2k²+2.5k+0.5 starts at 0.5, peaks at about 1.28
				// at k=0.625 and ends at 1, giving an overshoot.
				k = actionTime / emergeTime;
				var factor = k * (2f - k);
				currentReward.color = new Color(currentReward.color.r, currentReward.color.g, currentReward.color.b, factor);
				var scale = -2f * k * k + 2.5f * k + 0.5f;
				transform.localScale = new Vector3(scale, scale, 1f);
			}

			// As k goes from 0 to 1, offset grows to half the new badge's width and scl shrinks
			// from 1 to 0.6, so the badge leaving the centre slides and shrinks.
			var frame = k * k;
			var offset = transform.rect.width * 0.5f * frame;
			var scl = 1f - 0.4f * frame;

			// Only the badge one step back animates its scale, while older ones stay at 0.6. For
			// example, showedRewards = 3 moves badge 2, then badge 0 beyond it, to the left,
			// because each Move returns the offset for the next.
			if ((showedRewards & 1) == 1)
			{
				for (var i = showedRewards & ~1; i >= 0; i -= 2)
				{
					offset = Move(i, offset, -1f, showedRewards - i <= 2 ? scl : 0.6f);
				}
			}
			else
			{
				for (var i = showedRewards - 1 | 1; i >= 1; i -= 2)
				{
					offset = Move(i, offset, 1f, showedRewards - i <= 2 ? scl : 0.6f);
				}
			}

			if (actionTime >= emergeTime)
			{
				actionTime = 0f;
				state = State.Pause;
				showedRewards++;
			}
		}

		/// <summary>
		/// Fades every badge with alpha 1 - k², then detaches them, returns them to their pools and
		/// resets the state, so the next queued batch starts with Show.
		/// </summary>
		private void HideRewards()
		{
			if (actionTime >= disappearTime)
			{
				foreach (var reward in currentRewards)
				{
					reward.transform.SetParent(null, false);
					PutPoolElement(reward.gameObject.name, reward);
				}

				showedRewards = 0;
				state = State.Show;
				actionTime = 0f;
				currentRewards.Clear();
			}
			else
			{
				var k = actionTime / disappearTime;
				var factor = 1f - k * k;
				foreach (var reward in currentRewards)
				{
					reward.color = new Color(reward.color.r, reward.color.g, reward.color.b, factor);
				}
			}
		}

		/// <summary>
		/// After the last badge, the batch stays for showRewardListTime before hiding; otherwise
		/// the next badge starts after showRewardTime.
		/// </summary>
		private void Pause()
		{
			if (currentRewards.Count == showedRewards)
			{
				if (actionTime < showRewardListTime)
					return;

				actionTime = 0f;
				state = State.Hide;
			}
			else
			{
				if (actionTime < showRewardTime)
					return;

				actionTime = 0f;
				state = State.Show;
			}
		}

		/// <summary>
		/// Spaces by a quarter of the unscaled width on each side, so a badge occupies half its
		/// native width plus gap; it returns its outer edge as the next offset.
		/// </summary>
		private float Move(int index, float offset, float direction, float scale)
		{
			var rect = currentRewards[index].transform as RectTransform;
			var halfWidth = rect.rect.width * 0.25f;
			var pos = offset + gap + halfWidth;
			rect.anchoredPosition = new Vector2(pos * direction, rect.anchoredPosition.y);
			// vector2.One has z component == 0
			rect.localScale = new Vector3(scale, scale, 1f);
			return pos + halfWidth;
		}
	}
}
