/*
 * Operates on a whole Common.Game.MatchStateTables set of eight tables at once. Every method
 * visits them in one fixed order: bestScore, liveScore, matchSettings, matchState,
 * scoringSettings, team, teamScore and totalScore. Reset swaps in new Table instances, Clear
 * empties the existing ones, and Copy and Merge move each table of the second set into the
 * matching table of the first. DoPackFull and DoUnpackFull stream every table through TablePacker
 * to or from one BitPacker, so reading depends on the writer's table order. DoApply runs
 * TablePacker.Apply per table with ordinals 0 to 7, then walks every column of every table through
 * ProcessPatch, setting the column patcher's size fields to that column's DoCPack width before
 * each call.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	/// <summary>
	/// Assigns new Table instances instead of clearing the old ones. This method leaves the old
	/// table objects untouched, so code still holding a reference to one keeps seeing its old rows;
	/// use DoClearTableSet when the instances must stay the same.
	/// </summary>
	public static void DoResetTableSet(
		Common.Game.MatchStateTables a
	) {
		a.bestScore = new Table<Common.Game.ClientScore>();
		a.liveScore = new Table<Common.Game.ClientScore>();
		a.matchSettings = new Table<Common.Game.MatchSettings>();
		a.matchState = new Table<Common.Game.MatchState>();
		a.scoringSettings = new Table<Common.Game.ScoringSettings>();
		a.team = new Table<Common.Game.Team>();
		a.teamScore = new Table<Common.Game.TeamScore>();
		a.totalScore = new Table<Common.Game.ClientScore>();
	}

	/// <summary>
	/// Empties each table in place and keeps the same instances, so references held elsewhere see
	/// the cleared tables. A null table field makes the call throw NullReferenceException at that
	/// table, after the earlier ones are already cleared.
	/// </summary>
	public static void DoClearTableSet(
		Common.Game.MatchStateTables a
	) {
		a.bestScore.Clear();
		a.liveScore.Clear();
		a.matchSettings.Clear();
		a.matchState.Clear();
		a.scoringSettings.Clear();
		a.team.Clear();
		a.teamScore.Clear();
		a.totalScore.Clear();
	}

	/// <summary>
	/// a is the destination and b the source, table by table, so swapping the arguments copies the
	/// other way. The eight calls run in sequence, so an exception partway leaves the earlier
	/// tables already copied.
	/// </summary>
	public static void DoCopyTableSet(
		Common.Game.MatchStateTables a,
		Common.Game.MatchStateTables b
	) {
		a.bestScore.Copy(b.bestScore);
		a.liveScore.Copy(b.liveScore);
		a.matchSettings.Copy(b.matchSettings);
		a.matchState.Copy(b.matchState);
		a.scoringSettings.Copy(b.scoringSettings);
		a.team.Copy(b.team);
		a.teamScore.Copy(b.teamScore);
		a.totalScore.Copy(b.totalScore);
	}

	/// <summary>
	/// Merges each table of b into the same-named table of a. As with the copy, the calls run one
	/// after another, so a failure midway leaves a partly merged.
	/// </summary>
	public static void DoMergeTableSet(
		Common.Game.MatchStateTables a,
		Common.Game.MatchStateTables b
	) {
		a.bestScore.Merge(b.bestScore);
		a.liveScore.Merge(b.liveScore);
		a.matchSettings.Merge(b.matchSettings);
		a.matchState.Merge(b.matchState);
		a.scoringSettings.Merge(b.scoringSettings);
		a.team.Merge(b.team);
		a.teamScore.Merge(b.teamScore);
		a.totalScore.Merge(b.totalScore);
	}

	/// <summary>
	/// Writes the eight tables one after another into p. DoUnpackFull must read them in exactly
	/// this order, so adding, removing or reordering a table has to change both methods together.
	/// The TableSet parameter is cast to Common.Game.MatchStateTables for every access.
	/// </summary>
	public static void DoPackFull(
		TableSet<Common.Game.MatchStateTables> a,
		BitPacker p
	) {
		TablePacker.PackFull<Common.Game.ClientScore>(((Common.Game.MatchStateTables)a).bestScore, p);
		TablePacker.PackFull<Common.Game.ClientScore>(((Common.Game.MatchStateTables)a).liveScore, p);
		TablePacker.PackFull<Common.Game.MatchSettings>(((Common.Game.MatchStateTables)a).matchSettings, p);
		TablePacker.PackFull<Common.Game.MatchState>(((Common.Game.MatchStateTables)a).matchState, p);
		TablePacker.PackFull<Common.Game.ScoringSettings>(((Common.Game.MatchStateTables)a).scoringSettings, p);
		TablePacker.PackFull<Common.Game.Team>(((Common.Game.MatchStateTables)a).team, p);
		TablePacker.PackFull<Common.Game.TeamScore>(((Common.Game.MatchStateTables)a).teamScore, p);
		TablePacker.PackFull<Common.Game.ClientScore>(((Common.Game.MatchStateTables)a).totalScore, p);
	}

	/// <summary>
	/// Reads the tables in the order DoPackFull wrote them, passing each existing table object to
	/// UnpackFull, so every field must already hold a table. A stream written for a different table
	/// list would feed each later table the wrong bits.
	/// </summary>
	public static void DoUnpackFull(
		TableSet<Common.Game.MatchStateTables> a,
		BitPacker p
	) {
		TablePacker.UnpackFull<Common.Game.ClientScore>(((Common.Game.MatchStateTables)a).bestScore, p);
		TablePacker.UnpackFull<Common.Game.ClientScore>(((Common.Game.MatchStateTables)a).liveScore, p);
		TablePacker.UnpackFull<Common.Game.MatchSettings>(((Common.Game.MatchStateTables)a).matchSettings, p);
		TablePacker.UnpackFull<Common.Game.MatchState>(((Common.Game.MatchStateTables)a).matchState, p);
		TablePacker.UnpackFull<Common.Game.ScoringSettings>(((Common.Game.MatchStateTables)a).scoringSettings, p);
		TablePacker.UnpackFull<Common.Game.Team>(((Common.Game.MatchStateTables)a).team, p);
		TablePacker.UnpackFull<Common.Game.TeamScore>(((Common.Game.MatchStateTables)a).teamScore, p);
		TablePacker.UnpackFull<Common.Game.ClientScore>(((Common.Game.MatchStateTables)a).totalScore, p);
	}

	/// <summary>
	/// Works in two phases over the same eight table pairs, always passing a's table before b's.
	/// TablePacker.Apply first runs once per table; ProcessPatch then runs once per column with a
	/// delegate from TableColumnsPatcher&lt;T&gt;.apply. Three ClientScore tables of 26 columns,
	/// plus 4 + 2 + 5 + 1 + 2 columns for the other tables, give 78 + 14 = 92 ProcessPatch calls.
	/// Column order and widths here must match the order and widths of the component DoCPack
	/// methods.
	/// </summary>
	public static void DoApply(
		TablePacker tableP,
		int timestamp,
		TableSet<Common.Game.MatchStateTables> a,
		TableSet<Common.Game.MatchStateTables> b
	) {
		var colP = tableP.columnPatcher;
		// size is read once, then written before every ProcessPatch call below. Each call is
		// preceded by the width of the column it handles, so an assignment must stay directly
		// above its call.
		var size = colP.size;
		// Phase one: one Apply per table, ordinal 0 for bestScore through 7 for totalScore. The
		// same ordinals come back as the first argument of ProcessPatch to name the same table.
		tableP.Apply<Common.Game.ClientScore>(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore);
		tableP.Apply<Common.Game.ClientScore>(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore);
		tableP.Apply<Common.Game.MatchSettings>(2, ((Common.Game.MatchStateTables)a).matchSettings, ((Common.Game.MatchStateTables)b).matchSettings);
		tableP.Apply<Common.Game.MatchState>(3, ((Common.Game.MatchStateTables)a).matchState, ((Common.Game.MatchStateTables)b).matchState);
		tableP.Apply<Common.Game.ScoringSettings>(4, ((Common.Game.MatchStateTables)a).scoringSettings, ((Common.Game.MatchStateTables)b).scoringSettings);
		tableP.Apply<Common.Game.Team>(5, ((Common.Game.MatchStateTables)a).team, ((Common.Game.MatchStateTables)b).team);
		tableP.Apply<Common.Game.TeamScore>(6, ((Common.Game.MatchStateTables)a).teamScore, ((Common.Game.MatchStateTables)b).teamScore);
		tableP.Apply<Common.Game.ClientScore>(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore);
		// Phase two begins with bestScore, ordinal 0. The delegates are taken by index 0 to 25,
		// and the width set before each index is the one DoCPack uses for the field in that
		// position; index 0, aimedShots, is 32 bits.
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[0]);
		// Index 1 lines up with aliveTime, which DoCPack packs in 24 bits; the next column sets
		// the width back to 32.
		size.bits = 24;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[1]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[2]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[3]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[4]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[5]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[6]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[7]);
		// Index 8 lines up with flyDistance, a float packed as 1 sign bit, 8 exponent bits and 23
		// mantissa bits, 32 in all. Float columns set all three size fields, while the integer
		// columns below set only bits.
		size.sign = 1;
		size.exponent = 8;
		size.bits = 23;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[8]);
		// Index 9 is back to a 32-bit integer. Only bits is assigned, so sign and exponent keep
		// the 1 and 8 just written.
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[9]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[10]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[11]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[12]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[13]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[14]);
		// Index 15 lines up with playingTime, the other 24-bit field of ClientScore; 24 bits hold
		// 2^24 = 16,777,216 distinct values.
		size.bits = 24;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[15]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[16]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[17]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[18]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[19]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[20]);
		// Index 21 lines up with runDistance, the second float column, again with widths 1, 8 and
		// 23.
		size.sign = 1;
		size.exponent = 8;
		size.bits = 23;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[21]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[22]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[23]);
		// Index 24 lines up with walkDistance, the third and last float column; indices 22 and 23
		// before it and 25 after it are 32-bit integers.
		size.sign = 1;
		size.exponent = 8;
		size.bits = 23;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[24]);
		// Index 25, zombieKills, ends the 26 bestScore columns.
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.Game.MatchStateTables)a).bestScore, ((Common.Game.MatchStateTables)b).bestScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[25]);
		// liveScore, ordinal 1, holds the same ClientScore type and so repeats the same 26-width
		// sequence. Any change to ClientScore's fields has to be mirrored in all three ClientScore
		// blocks and in DoCPack.
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[0]);
		size.bits = 24;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[1]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[2]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[3]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[4]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[5]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[6]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[7]);
		size.sign = 1;
		size.exponent = 8;
		size.bits = 23;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[8]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[9]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[10]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[11]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[12]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[13]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[14]);
		size.bits = 24;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[15]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[16]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[17]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[18]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[19]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[20]);
		size.sign = 1;
		size.exponent = 8;
		size.bits = 23;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[21]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[22]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[23]);
		size.sign = 1;
		size.exponent = 8;
		size.bits = 23;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[24]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.Game.MatchStateTables)a).liveScore, ((Common.Game.MatchStateTables)b).liveScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[25]);
		// matchSettings, ordinal 2: indices 0 to 2 line up with closingDuration, freezeDuration
		// and matchDuration. All three are floats, so all three size fields are written before
		// each.
		size.sign = 1;
		size.exponent = 8;
		size.bits = 23;
		tableP.ProcessPatch(2, ((Common.Game.MatchStateTables)a).matchSettings, ((Common.Game.MatchStateTables)b).matchSettings, TableColumnsPatcher<Common.Game.MatchSettings>.apply[0]);
		size.sign = 1;
		size.exponent = 8;
		size.bits = 23;
		tableP.ProcessPatch(2, ((Common.Game.MatchStateTables)a).matchSettings, ((Common.Game.MatchStateTables)b).matchSettings, TableColumnsPatcher<Common.Game.MatchSettings>.apply[1]);
		size.sign = 1;
		size.exponent = 8;
		size.bits = 23;
		tableP.ProcessPatch(2, ((Common.Game.MatchStateTables)a).matchSettings, ((Common.Game.MatchStateTables)b).matchSettings, TableColumnsPatcher<Common.Game.MatchSettings>.apply[2]);
		// Index 3 is mimimumAvatarsToStart, a 32-bit integer.
		size.bits = 32;
		tableP.ProcessPatch(2, ((Common.Game.MatchStateTables)a).matchSettings, ((Common.Game.MatchStateTables)b).matchSettings, TableColumnsPatcher<Common.Game.MatchSettings>.apply[3]);
		// matchState, ordinal 3: index 0 is matchMode, which DoCPack writes as an unsigned 3-bit
		// value, room for 2^3 = 8 values.
		size.bits = 3;
		tableP.ProcessPatch(3, ((Common.Game.MatchStateTables)a).matchState, ((Common.Game.MatchStateTables)b).matchState, TableColumnsPatcher<Common.Game.MatchState>.apply[0]);
		// Index 1 is matchModeSwitchTime at 24 bits.
		size.bits = 24;
		tableP.ProcessPatch(3, ((Common.Game.MatchStateTables)a).matchState, ((Common.Game.MatchStateTables)b).matchState, TableColumnsPatcher<Common.Game.MatchState>.apply[1]);
		// scoringSettings, ordinal 4, has five 32-bit integer columns, indices 0 to 4, in the
		// order of its DoCPack.
		size.bits = 32;
		tableP.ProcessPatch(4, ((Common.Game.MatchStateTables)a).scoringSettings, ((Common.Game.MatchStateTables)b).scoringSettings, TableColumnsPatcher<Common.Game.ScoringSettings>.apply[0]);
		size.bits = 32;
		tableP.ProcessPatch(4, ((Common.Game.MatchStateTables)a).scoringSettings, ((Common.Game.MatchStateTables)b).scoringSettings, TableColumnsPatcher<Common.Game.ScoringSettings>.apply[1]);
		size.bits = 32;
		tableP.ProcessPatch(4, ((Common.Game.MatchStateTables)a).scoringSettings, ((Common.Game.MatchStateTables)b).scoringSettings, TableColumnsPatcher<Common.Game.ScoringSettings>.apply[2]);
		size.bits = 32;
		tableP.ProcessPatch(4, ((Common.Game.MatchStateTables)a).scoringSettings, ((Common.Game.MatchStateTables)b).scoringSettings, TableColumnsPatcher<Common.Game.ScoringSettings>.apply[3]);
		size.bits = 32;
		tableP.ProcessPatch(4, ((Common.Game.MatchStateTables)a).scoringSettings, ((Common.Game.MatchStateTables)b).scoringSettings, TableColumnsPatcher<Common.Game.ScoringSettings>.apply[4]);
		// team, ordinal 5, has a single column, processed at 32 bits.
		size.bits = 32;
		tableP.ProcessPatch(5, ((Common.Game.MatchStateTables)a).team, ((Common.Game.MatchStateTables)b).team, TableColumnsPatcher<Common.Game.Team>.apply[0]);
		// teamScore, ordinal 6: index 0 lines up with bestManScore and index 1 with score, both 32
		// bits.
		size.bits = 32;
		tableP.ProcessPatch(6, ((Common.Game.MatchStateTables)a).teamScore, ((Common.Game.MatchStateTables)b).teamScore, TableColumnsPatcher<Common.Game.TeamScore>.apply[0]);
		size.bits = 32;
		tableP.ProcessPatch(6, ((Common.Game.MatchStateTables)a).teamScore, ((Common.Game.MatchStateTables)b).teamScore, TableColumnsPatcher<Common.Game.TeamScore>.apply[1]);
		// totalScore, ordinal 7, is the third ClientScore table and repeats the bestScore
		// sequence: 24 bits at indices 1 and 15, floats at 8, 21 and 24, and 32 bits everywhere
		// else.
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[0]);
		size.bits = 24;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[1]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[2]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[3]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[4]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[5]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[6]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[7]);
		// Index 8, flyDistance, is the first float column of totalScore, at widths 1, 8 and 23.
		size.sign = 1;
		size.exponent = 8;
		size.bits = 23;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[8]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[9]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[10]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[11]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[12]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[13]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[14]);
		// Index 15, playingTime, is at 24 bits, as in the other two ClientScore tables.
		size.bits = 24;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[15]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[16]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[17]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[18]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[19]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[20]);
		// Index 21, runDistance, is the second float column.
		size.sign = 1;
		size.exponent = 8;
		size.bits = 23;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[21]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[22]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[23]);
		// Index 24, walkDistance, is the last float column.
		size.sign = 1;
		size.exponent = 8;
		size.bits = 23;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[24]);
		// Index 25 is the final column of the final table; nothing follows it, so size keeps the
		// last widths written when the method returns.
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.Game.MatchStateTables)a).totalScore, ((Common.Game.MatchStateTables)b).totalScore, TableColumnsPatcher<Common.Game.ClientScore>.apply[25]);
	}
}
