/*
 * Converts the match-state component types to and from a BitPacker and compares two values field
 * by field. DoCUnpack takes its values from p in call order, so it must read the same fields, in
 * the same order and at the same widths, that DoCPack writes. Integers go through PackSInt32 with
 * an explicit width, floats through PackSingle with sign, exponent and mantissa widths of 1, 8 and
 * 23, and the match mode through a 3-bit PackUInt32. The per-column width sequence in DoApply
 * follows these same orders and widths.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	/// <summary>
	/// Fields go out in alphabetical order of their names. If each call takes exactly its stated
	/// width, a ClientScore comes to 21 × 32 + 2 × 24 + 3 × 32 = 816 bits.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.ClientScore a,
		BitPacker p
	) {
		p.PackSInt32(a.aimedShots, 32);
		// Only 24 bits for aliveTime: 2^24 = 16,777,216 distinct values, so a number outside that
		// range cannot come back unchanged.
		p.PackSInt32(a.aliveTime, 24);
		p.PackSInt32(a.assists, 32);
		p.PackSInt32(a.avatarKills, 32);
		p.PackSInt32(a.bestKillStreak, 32);
		p.PackSInt32(a.crouchTime, 32);
		p.PackSInt32(a.damage, 32);
		p.PackSInt32(a.deaths, 32);
		// Float split of 1 + 8 + 23 = 32 bits, the same layout as a standard single-precision
		// float.
		p.PackSingle(a.flyDistance, 1, 8, 23);
		p.PackSInt32(a.headshots, 32);
		p.PackSInt32(a.hipShots, 32);
		p.PackSInt32(a.hits, 32);
		p.PackSInt32(a.jumpCount, 32);
		p.PackSInt32(a.killedEnemyTeam, 32);
		p.PackSInt32(a.kills, 32);
		p.PackSInt32(a.playingTime, 24);
		p.PackSInt32(a.qteDeaths, 32);
		p.PackSInt32(a.qteKills, 32);
		p.PackSInt32(a.regeneration, 32);
		p.PackSInt32(a.rescuedTeam, 32);
		p.PackSInt32(a.rescues, 32);
		p.PackSingle(a.runDistance, 1, 8, 23);
		p.PackSInt32(a.score, 32);
		p.PackSInt32(a.shots, 32);
		p.PackSingle(a.walkDistance, 1, 8, 23);
		p.PackSInt32(a.zombieKills, 32);
	}

	/// <summary>
	/// Must stay in step with the ClientScore DoCPack above: same fields, same order, same widths.
	/// </summary>
	public static void DoCUnpack(
		ref Common.Game.ClientScore a,
		BitPacker p
	) {
		a.aimedShots = p.UnpackSInt32(32);
		a.aliveTime = p.UnpackSInt32(24);
		a.assists = p.UnpackSInt32(32);
		a.avatarKills = p.UnpackSInt32(32);
		a.bestKillStreak = p.UnpackSInt32(32);
		a.crouchTime = p.UnpackSInt32(32);
		a.damage = p.UnpackSInt32(32);
		a.deaths = p.UnpackSInt32(32);
		a.flyDistance = p.UnpackSingle(1, 8, 23);
		a.headshots = p.UnpackSInt32(32);
		a.hipShots = p.UnpackSInt32(32);
		a.hits = p.UnpackSInt32(32);
		a.jumpCount = p.UnpackSInt32(32);
		a.killedEnemyTeam = p.UnpackSInt32(32);
		a.kills = p.UnpackSInt32(32);
		a.playingTime = p.UnpackSInt32(24);
		a.qteDeaths = p.UnpackSInt32(32);
		a.qteKills = p.UnpackSInt32(32);
		a.regeneration = p.UnpackSInt32(32);
		a.rescuedTeam = p.UnpackSInt32(32);
		a.rescues = p.UnpackSInt32(32);
		a.runDistance = p.UnpackSingle(1, 8, 23);
		a.score = p.UnpackSInt32(32);
		a.shots = p.UnpackSInt32(32);
		a.walkDistance = p.UnpackSingle(1, 8, 23);
		a.zombieKills = p.UnpackSInt32(32);
	}

	/// <summary>
	/// Plain == on every field, floats included, so a tiny float difference makes the values
	/// unequal, and a record with a NaN distance never equals even itself; &amp;&amp; stops at the
	/// first field that differs.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.ClientScore a,
		ref Common.Game.ClientScore b
	) {
		return a.aimedShots == b.aimedShots
			&& a.aliveTime == b.aliveTime
			&& a.assists == b.assists
			&& a.avatarKills == b.avatarKills
			&& a.bestKillStreak == b.bestKillStreak
			&& a.crouchTime == b.crouchTime
			&& a.damage == b.damage
			&& a.deaths == b.deaths
			&& a.flyDistance == b.flyDistance
			&& a.headshots == b.headshots
			&& a.hipShots == b.hipShots
			&& a.hits == b.hits
			&& a.jumpCount == b.jumpCount
			&& a.killedEnemyTeam == b.killedEnemyTeam
			&& a.kills == b.kills
			&& a.playingTime == b.playingTime
			&& a.qteDeaths == b.qteDeaths
			&& a.qteKills == b.qteKills
			&& a.regeneration == b.regeneration
			&& a.rescuedTeam == b.rescuedTeam
			&& a.rescues == b.rescues
			&& a.runDistance == b.runDistance
			&& a.score == b.score
			&& a.shots == b.shots
			&& a.walkDistance == b.walkDistance
			&& a.zombieKills == b.zombieKills;
	}

	/// <summary>
	/// Three float durations, then one 32-bit integer; DoCUnpack below reads them in the same
	/// order.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.MatchSettings a,
		BitPacker p
	) {
		p.PackSingle(a.closingDuration, 1, 8, 23);
		p.PackSingle(a.freezeDuration, 1, 8, 23);
		p.PackSingle(a.matchDuration, 1, 8, 23);
		p.PackSInt32(a.mimimumAvatarsToStart, 32);
	}

	public static void DoCUnpack(
		ref Common.Game.MatchSettings a,
		BitPacker p
	) {
		a.closingDuration = p.UnpackSingle(1, 8, 23);
		a.freezeDuration = p.UnpackSingle(1, 8, 23);
		a.matchDuration = p.UnpackSingle(1, 8, 23);
		a.mimimumAvatarsToStart = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.Game.MatchSettings a,
		ref Common.Game.MatchSettings b
	) {
		return a.closingDuration == b.closingDuration
			&& a.freezeDuration == b.freezeDuration
			&& a.matchDuration == b.matchDuration
			&& a.mimimumAvatarsToStart == b.mimimumAvatarsToStart;
	}

	public static void DoCPack(
		ref Common.Game.MatchState a,
		BitPacker p
	) {
		// matchMode is cast to uint and given 3 bits, room for 2^3 = 8 values, 0 to 7, so an enum
		// member outside that range cannot round-trip.
		p.PackUInt32((uint)a.matchMode, 3);
		p.PackSInt32(a.matchModeSwitchTime, 24);
	}

	public static void DoCUnpack(
		ref Common.Game.MatchState a,
		BitPacker p
	) {
		// The cast back to MatchMode accepts any number, whether or not it names a defined member.
		a.matchMode = (Common.Game.MatchMode)p.UnpackUInt32(3);
		a.matchModeSwitchTime = p.UnpackSInt32(24);
	}

	public static bool DoCompare(
		ref Common.Game.MatchState a,
		ref Common.Game.MatchState b
	) {
		return a.matchMode == b.matchMode
			&& a.matchModeSwitchTime == b.matchModeSwitchTime;
	}

	public static void DoCPack(
		ref Common.Game.ScoringSettings a,
		BitPacker p
	) {
		p.PackSInt32(a.personalRewardForAvatar, 32);
		p.PackSInt32(a.personalRewardForZombie, 32);
		p.PackSInt32(a.teamRewardForAvatar, 32);
		p.PackSInt32(a.teamRewardForZombie, 32);
		p.PackSInt32(a.teamScoreToWin, 32);
	}

	public static void DoCUnpack(
		ref Common.Game.ScoringSettings a,
		BitPacker p
	) {
		a.personalRewardForAvatar = p.UnpackSInt32(32);
		a.personalRewardForZombie = p.UnpackSInt32(32);
		a.teamRewardForAvatar = p.UnpackSInt32(32);
		a.teamRewardForZombie = p.UnpackSInt32(32);
		a.teamScoreToWin = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.Game.ScoringSettings a,
		ref Common.Game.ScoringSettings b
	) {
		return a.personalRewardForAvatar == b.personalRewardForAvatar
			&& a.personalRewardForZombie == b.personalRewardForZombie
			&& a.teamRewardForAvatar == b.teamRewardForAvatar
			&& a.teamRewardForZombie == b.teamRewardForZombie
			&& a.teamScoreToWin == b.teamScoreToWin;
	}

	/// <summary>
	/// Team equality looks at mask alone.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.Team a,
		ref Common.Game.Team b
	) {
		return a.mask == b.mask;
	}

	/// <summary>
	/// Two 32-bit integers, bestManScore then score; DoCUnpack reads them in the same order.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.TeamScore a,
		BitPacker p
	) {
		p.PackSInt32(a.bestManScore, 32);
		p.PackSInt32(a.score, 32);
	}

	public static void DoCUnpack(
		ref Common.Game.TeamScore a,
		BitPacker p
	) {
		a.bestManScore = p.UnpackSInt32(32);
		a.score = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.Game.TeamScore a,
		ref Common.Game.TeamScore b
	) {
		return a.bestManScore == b.bestManScore
			&& a.score == b.score;
	}
}
