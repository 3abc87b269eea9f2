/*
 * Runs game and match state table sets through a full pack and unpack and through diff and apply.
 * It then checks that the diff and apply delegates in place are declared by the generated code.
 */
using BEPUutilities;
using Common;
using Common.Game;
using ES;
using Xunit;

namespace Tests.Generated
{
	public class GameStateTablesTests
	{
		[Fact]
		public void GameAndMatchStateTablesPackFullAndPatchThroughGeneratedCode()
		{
			var before = new GameStateTables();
			before.client.Add(2, new Client { team = 1, user = 9 });
			before.avatar.Add(5, new Avatar { client = 2, team = 1 });
			var after = new GameStateTables();
			after.Copy(before);
			after.health.Add(5, new Health { hp = 100, maxHp = 100 });
			after.transformation.Add(5, new Transformation { position = new Vector3(1, 2, 3) });

			var full = new byte[1 << 16];
			TableSetPacker.PackFull(after, new BitPacker(full));
			var unpacked = new GameStateTables();
			TableSetPacker.UnpackFull(unpacked, new BitPacker(full));
			Assert.Equal(100, unpacked.health.GetCopy(5).hp);

			var tablePacker = new TablePacker();
			// One TablePacker with empty user and item tables in its column patcher serves both
			// Diff and Apply.
			tablePacker.columnPatcher.users = new UserTables();
			tablePacker.columnPatcher.items = new ItemTables();
			var patch = new byte[1 << 16];
			// before lacks the health and transformation rows of entity 5; the patch carries them,
			// and patched is rebuilt from before plus the patch.
			TableSetPacker.Diff(tablePacker, before, after, new BitPacker(patch));
			var patched = new GameStateTables();
			TableSetPacker.Apply(tablePacker, before, patched, new BitPacker(patch));
			Assert.Equal(2ul, patched.avatar.GetCopy(5).client);
			Assert.Equal(100, patched.health.GetCopy(5).hp);
			Assert.Equal(3f, patched.transformation.GetCopy(5).position.Z);

			var matchBefore = new MatchStateTables();
			var matchAfter = new MatchStateTables();
			matchAfter.liveScore.Add(2, new ClientScore { kills = 4, assists = 1 });
			matchAfter.matchState.Add(1, new MatchState { matchMode = MatchMode.ACTIVE });
			TableSetPacker.PackFull(matchAfter, new BitPacker(full));
			// matchBefore is filled from matchAfter's full pack, so both start equal and the later
			// diff carries only the assists change.
			TableSetPacker.UnpackFull(matchBefore, new BitPacker(full));
			Assert.Equal(4, matchBefore.liveScore.GetCopy(2).kills);
			// Assign runs the lambda on row 2 with the value 3, raising assists from 1 to 3.
			matchAfter.liveScore.Assign(2, (ref ClientScore s, int a) => s.assists = a, 3);
			TableSetPacker.Diff(tablePacker, matchBefore, matchAfter, new BitPacker(patch));
			var matchPatched = new MatchStateTables();
			TableSetPacker.Apply(tablePacker, matchBefore, matchPatched, new BitPacker(patch));
			Assert.Equal(3, matchPatched.liveScore.GetCopy(2).assists);
			Assert.Equal(MatchMode.ACTIVE, matchPatched.matchState.GetCopy(1).matchMode);

			// The declaring type of each delegate shows the generated code is the implementation
			// installed for these sets.
			Assert.Equal(typeof(ILGenerated), TableSetPackerFunctions<GameStateTables>.diffAction.Method.DeclaringType);
			Assert.Equal(typeof(ILGenerated), TableSetPackerFunctions<MatchStateTables>.applyAction.Method.DeclaringType);
		}
	}
}
