/*
 * Serializes and restores single columns of the ClientScore, MatchSettings, MatchState,
 * ScoringSettings, Team and TeamScore tables through a shared ColumnPatcher, with one static
 * method pair per column. Each DoCDiff method reads the field from tableB's row i2 and packs it.
 * When i1 is -1 it packs the value alone; otherwise it also passes the matching field from
 * tableA's row i1 as a baseline. Each DoCApply method reverses this: it unpacks in the same form
 * and writes the value into tableB's row i2, again using tableA as the baseline. A diff and its
 * apply must be called for the same column, in the same order and with the same i1, because the
 * apply side chooses its unpack call from i1 alone. Integer fields use the SInt32 packers, float
 * fields use the SingleFull packers, and the enum matchMode goes through UInt32 with casts.
 */
using System;
using ES;
using Common;
using Common.Game;
using BEPUutilities;

public static partial class ILGenerated
{
    /// <summary>
    /// Packs crouchTime from tableB row i2. When i1 is -1 there is no baseline row, so only the new
    /// value is written and tableA is never dereferenced. Otherwise the two-argument overload gets
    /// the tableA value first and the tableB value second. Example: with i1 = -1 and crouchTime 40,
    /// the call is PackSInt32(40). With i1 = 0, a baseline of 30 and a new value of 40, the call is
    /// PackSInt32(30, 40).
    /// </summary>
    public static void DoCDiffClientScorecrouchTime(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        // Only -1 means "no baseline". Any other value, including other negatives, is used
        // directly as an index into tableA.data, so it must be in range.
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].crouchTime);
            return;
        }
        cp.PackSInt32(tableA.data[i1].crouchTime,tableB.data[i2].crouchTime);
    }
    /// <summary>
    /// Reads crouchTime back into tableB row i2. When i1 names a baseline row, that row's
    /// crouchTime is given to UnpackSInt32, so the decode sees the same baseline the writer was
    /// given at diff time.
    /// </summary>
    public static void DoCApplyClientScorecrouchTime(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        // row aliases the element tableB.data[i2], so the assignments below land in the table
        // itself. i2 must already be a valid index, because nothing here grows the table.
        ref ClientScore row = ref tableB.data[i2];
        // This test must match the one in DoCDiffClientScorecrouchTime. Choosing the wrong
        // overload would read the stream in a different form than it was written.
        if (i1 == -1)
        {
            row.crouchTime= cp.UnpackSInt32();
            return;
        }
        row.crouchTime= cp.UnpackSInt32(tableA.data[i1].crouchTime);
    }
    /// <summary>
    /// Packs damage using the same rule: the value alone when i1 is -1, otherwise the tableA
    /// baseline followed by the tableB value, in that order.
    /// </summary>
    public static void DoCDiffClientScoredamage(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].damage);
            return;
        }
        cp.PackSInt32(tableA.data[i1].damage,tableB.data[i2].damage);
    }
    /// <summary>
    /// Restores damage into tableB row i2. The baseline passed to UnpackSInt32 must be the same
    /// tableA row the diff used.
    /// </summary>
    public static void DoCApplyClientScoredamage(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.damage= cp.UnpackSInt32();
            return;
        }
        row.damage= cp.UnpackSInt32(tableA.data[i1].damage);
    }
    /// <summary>
    /// Packs deaths. The absolute form is chosen only when i1 is exactly -1.
    /// </summary>
    public static void DoCDiffClientScoredeaths(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].deaths);
            return;
        }
        cp.PackSInt32(tableA.data[i1].deaths,tableB.data[i2].deaths);
    }
    /// <summary>
    /// Restores deaths. tableA is read only when i1 is not -1, so a call without a baseline never
    /// dereferences tableA.
    /// </summary>
    public static void DoCApplyClientScoredeaths(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.deaths= cp.UnpackSInt32();
            return;
        }
        row.deaths= cp.UnpackSInt32(tableA.data[i1].deaths);
    }
    /// <summary>
    /// flyDistance is a float, so it goes through PackSingleFull rather than the SInt32 packers.
    /// The apply method uses the matching UnpackSingleFull overloads, so both methods must change
    /// together if the field's type changes.
    /// </summary>
    public static void DoCDiffClientScoreflyDistance(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSingleFull(tableB.data[i2].flyDistance);
            return;
        }
        cp.PackSingleFull(tableA.data[i1].flyDistance,tableB.data[i2].flyDistance);
    }
    /// <summary>
    /// Restores flyDistance with UnpackSingleFull. It uses the no-argument form when there is no
    /// baseline, and otherwise passes the tableA value as the baseline.
    /// </summary>
    public static void DoCApplyClientScoreflyDistance(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.flyDistance= cp.UnpackSingleFull();
            return;
        }
        row.flyDistance= cp.UnpackSingleFull(tableA.data[i1].flyDistance);
    }
    /// <summary>
    /// Packs headshots as a signed 32-bit value, with or without the tableA baseline depending on
    /// i1.
    /// </summary>
    public static void DoCDiffClientScoreheadshots(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].headshots);
            return;
        }
        cp.PackSInt32(tableA.data[i1].headshots,tableB.data[i2].headshots);
    }
    /// <summary>
    /// Restores headshots into the aliased row. Fields of tableB row i2 other than headshots are
    /// left untouched, so each column is applied independently.
    /// </summary>
    public static void DoCApplyClientScoreheadshots(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.headshots= cp.UnpackSInt32();
            return;
        }
        row.headshots= cp.UnpackSInt32(tableA.data[i1].headshots);
    }
    /// <summary>
    /// Packs hipShots. Example: with i1 = -1 and hipShots 7, this writes PackSInt32(7). With i1 =
    /// 2, a baseline of 5 and a new value of 7, it writes PackSInt32(5, 7).
    /// </summary>
    public static void DoCDiffClientScorehipShots(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].hipShots);
            return;
        }
        cp.PackSInt32(tableA.data[i1].hipShots,tableB.data[i2].hipShots);
    }
    /// <summary>
    /// Restores hipShots. With the example above, the -1 case calls UnpackSInt32(), and the
    /// baseline case calls UnpackSInt32(5) using tableA row 2.
    /// </summary>
    public static void DoCApplyClientScorehipShots(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.hipShots= cp.UnpackSInt32();
            return;
        }
        row.hipShots= cp.UnpackSInt32(tableA.data[i1].hipShots);
    }
    /// <summary>
    /// Packs hits from tableB row i2. The tableA row i1, when present, serves only as the baseline
    /// and is never modified.
    /// </summary>
    public static void DoCDiffClientScorehits(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].hits);
            return;
        }
        cp.PackSInt32(tableA.data[i1].hits,tableB.data[i2].hits);
    }
    /// <summary>
    /// Restores hits. The returned value is stored directly into tableB.data[i2] through the ref
    /// alias.
    /// </summary>
    public static void DoCApplyClientScorehits(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.hits= cp.UnpackSInt32();
            return;
        }
        row.hits= cp.UnpackSInt32(tableA.data[i1].hits);
    }
    /// <summary>
    /// Packs jumpCount using the same absolute-or-baseline choice as the other integer columns.
    /// </summary>
    public static void DoCDiffClientScorejumpCount(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].jumpCount);
            return;
        }
        cp.PackSInt32(tableA.data[i1].jumpCount,tableB.data[i2].jumpCount);
    }
    /// <summary>
    /// Restores jumpCount. The unpack form must follow the diff form exactly, or this read and
    /// every later read from the patcher stream would be misaligned.
    /// </summary>
    public static void DoCApplyClientScorejumpCount(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.jumpCount= cp.UnpackSInt32();
            return;
        }
        row.jumpCount= cp.UnpackSInt32(tableA.data[i1].jumpCount);
    }
    /// <summary>
    /// Packs killedEnemyTeam. The argument order is baseline first, new value second, matching the
    /// single baseline argument on the apply side.
    /// </summary>
    public static void DoCDiffClientScorekilledEnemyTeam(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].killedEnemyTeam);
            return;
        }
        cp.PackSInt32(tableA.data[i1].killedEnemyTeam,tableB.data[i2].killedEnemyTeam);
    }
    /// <summary>
    /// Restores killedEnemyTeam into tableB row i2, using tableA row i1 as the baseline when i1 is
    /// not -1.
    /// </summary>
    public static void DoCApplyClientScorekilledEnemyTeam(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.killedEnemyTeam= cp.UnpackSInt32();
            return;
        }
        row.killedEnemyTeam= cp.UnpackSInt32(tableA.data[i1].killedEnemyTeam);
    }
    /// <summary>
    /// Packs kills from tableB row i2. If i1 is -1, tableA is ignored entirely.
    /// </summary>
    public static void DoCDiffClientScorekills(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].kills);
            return;
        }
        cp.PackSInt32(tableA.data[i1].kills,tableB.data[i2].kills);
    }
    /// <summary>
    /// Restores kills. Only this field of the aliased row is assigned.
    /// </summary>
    public static void DoCApplyClientScorekills(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.kills= cp.UnpackSInt32();
            return;
        }
        row.kills= cp.UnpackSInt32(tableA.data[i1].kills);
    }
    /// <summary>
    /// Packs playingTime as a signed 32-bit integer, with the baseline from tableA when one exists.
    /// </summary>
    public static void DoCDiffClientScoreplayingTime(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].playingTime);
            return;
        }
        cp.PackSInt32(tableA.data[i1].playingTime,tableB.data[i2].playingTime);
    }
    /// <summary>
    /// Restores playingTime into tableB row i2. It uses the same baseline row the diff used when i1
    /// is not -1.
    /// </summary>
    public static void DoCApplyClientScoreplayingTime(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.playingTime= cp.UnpackSInt32();
            return;
        }
        row.playingTime= cp.UnpackSInt32(tableA.data[i1].playingTime);
    }
    /// <summary>
    /// Packs qteDeaths following the same two-path rule.
    /// </summary>
    public static void DoCDiffClientScoreqteDeaths(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].qteDeaths);
            return;
        }
        cp.PackSInt32(tableA.data[i1].qteDeaths,tableB.data[i2].qteDeaths);
    }
    /// <summary>
    /// Restores qteDeaths. It calls the no-argument unpack only when i1 is exactly -1.
    /// </summary>
    public static void DoCApplyClientScoreqteDeaths(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.qteDeaths= cp.UnpackSInt32();
            return;
        }
        row.qteDeaths= cp.UnpackSInt32(tableA.data[i1].qteDeaths);
    }
    /// <summary>
    /// Packs qteKills. Example: with a baseline of 2 and a new value of 3, the call is
    /// PackSInt32(2, 3). Without a baseline row it is PackSInt32(3).
    /// </summary>
    public static void DoCDiffClientScoreqteKills(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].qteKills);
            return;
        }
        cp.PackSInt32(tableA.data[i1].qteKills,tableB.data[i2].qteKills);
    }
    /// <summary>
    /// Restores qteKills into the aliased row, using the same baseline rule as the other columns.
    /// </summary>
    public static void DoCApplyClientScoreqteKills(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.qteKills= cp.UnpackSInt32();
            return;
        }
        row.qteKills= cp.UnpackSInt32(tableA.data[i1].qteKills);
    }
    /// <summary>
    /// Packs regeneration as a signed 32-bit value, so negative values are passed through
    /// unchanged.
    /// </summary>
    public static void DoCDiffClientScoreregeneration(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].regeneration);
            return;
        }
        cp.PackSInt32(tableA.data[i1].regeneration,tableB.data[i2].regeneration);
    }
    /// <summary>
    /// Restores regeneration. UnpackSInt32 receives tableA's value when a baseline row exists.
    /// </summary>
    public static void DoCApplyClientScoreregeneration(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.regeneration= cp.UnpackSInt32();
            return;
        }
        row.regeneration= cp.UnpackSInt32(tableA.data[i1].regeneration);
    }
    /// <summary>
    /// Packs rescuedTeam from tableB row i2, with or without a baseline.
    /// </summary>
    public static void DoCDiffClientScorerescuedTeam(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].rescuedTeam);
            return;
        }
        cp.PackSInt32(tableA.data[i1].rescuedTeam,tableB.data[i2].rescuedTeam);
    }
    /// <summary>
    /// Restores rescuedTeam. The ref alias means no copy of the row has to be written back
    /// afterwards.
    /// </summary>
    public static void DoCApplyClientScorerescuedTeam(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.rescuedTeam= cp.UnpackSInt32();
            return;
        }
        row.rescuedTeam= cp.UnpackSInt32(tableA.data[i1].rescuedTeam);
    }
    /// <summary>
    /// Packs rescues, using the absolute form only when i1 is -1.
    /// </summary>
    public static void DoCDiffClientScorerescues(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].rescues);
            return;
        }
        cp.PackSInt32(tableA.data[i1].rescues,tableB.data[i2].rescues);
    }
    /// <summary>
    /// Restores rescues into tableB row i2.
    /// </summary>
    public static void DoCApplyClientScorerescues(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.rescues= cp.UnpackSInt32();
            return;
        }
        row.rescues= cp.UnpackSInt32(tableA.data[i1].rescues);
    }
    /// <summary>
    /// runDistance is a float and uses the SingleFull packers, like flyDistance and walkDistance.
    /// </summary>
    public static void DoCDiffClientScorerunDistance(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSingleFull(tableB.data[i2].runDistance);
            return;
        }
        cp.PackSingleFull(tableA.data[i1].runDistance,tableB.data[i2].runDistance);
    }
    /// <summary>
    /// Restores runDistance with UnpackSingleFull, passing the tableA value as the baseline when i1
    /// is not -1.
    /// </summary>
    public static void DoCApplyClientScorerunDistance(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.runDistance= cp.UnpackSingleFull();
            return;
        }
        row.runDistance= cp.UnpackSingleFull(tableA.data[i1].runDistance);
    }
    /// <summary>
    /// Packs the ClientScore score column. Despite the shared field name, this is a separate method
    /// from the TeamScore score diff below.
    /// </summary>
    public static void DoCDiffClientScorescore(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].score);
            return;
        }
        cp.PackSInt32(tableA.data[i1].score,tableB.data[i2].score);
    }
    /// <summary>
    /// Restores ClientScore score into tableB row i2.
    /// </summary>
    public static void DoCApplyClientScorescore(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.score= cp.UnpackSInt32();
            return;
        }
        row.score= cp.UnpackSInt32(tableA.data[i1].score);
    }
    /// <summary>
    /// Packs shots from tableB row i2, with the tableA baseline when i1 is not -1.
    /// </summary>
    public static void DoCDiffClientScoreshots(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].shots);
            return;
        }
        cp.PackSInt32(tableA.data[i1].shots,tableB.data[i2].shots);
    }
    /// <summary>
    /// Restores shots. It must be paired with DoCDiffClientScoreshots for the same rows and in the
    /// same stream position.
    /// </summary>
    public static void DoCApplyClientScoreshots(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.shots= cp.UnpackSInt32();
            return;
        }
        row.shots= cp.UnpackSInt32(tableA.data[i1].shots);
    }
    /// <summary>
    /// Packs walkDistance through the float path.
    /// </summary>
    public static void DoCDiffClientScorewalkDistance(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSingleFull(tableB.data[i2].walkDistance);
            return;
        }
        cp.PackSingleFull(tableA.data[i1].walkDistance,tableB.data[i2].walkDistance);
    }
    /// <summary>
    /// Restores walkDistance. The unpack overload must match the one the diff chose from the same
    /// i1.
    /// </summary>
    public static void DoCApplyClientScorewalkDistance(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.walkDistance= cp.UnpackSingleFull();
            return;
        }
        row.walkDistance= cp.UnpackSingleFull(tableA.data[i1].walkDistance);
    }
    /// <summary>
    /// Packs zombieKills, the last ClientScore column shown here.
    /// </summary>
    public static void DoCDiffClientScorezombieKills(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].zombieKills);
            return;
        }
        cp.PackSInt32(tableA.data[i1].zombieKills,tableB.data[i2].zombieKills);
    }
    /// <summary>
    /// Restores zombieKills into tableB row i2.
    /// </summary>
    public static void DoCApplyClientScorezombieKills(ColumnPatcher cp, Table<ClientScore> tableA, int i1, Table<ClientScore> tableB, int i2)
    {
        ref ClientScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.zombieKills= cp.UnpackSInt32();
            return;
        }
        row.zombieKills= cp.UnpackSInt32(tableA.data[i1].zombieKills);
    }
    /// <summary>
    /// The first MatchSettings column. closingDuration is a float packed with PackSingleFull,
    /// following the same baseline rule over a different row type.
    /// </summary>
    public static void DoCDiffMatchSettingsclosingDuration(ColumnPatcher cp, Table<MatchSettings> tableA, int i1, Table<MatchSettings> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSingleFull(tableB.data[i2].closingDuration);
            return;
        }
        cp.PackSingleFull(tableA.data[i1].closingDuration,tableB.data[i2].closingDuration);
    }
    /// <summary>
    /// Restores closingDuration. The row alias here is of type MatchSettings, and the baseline
    /// comes from tableA row i1.
    /// </summary>
    public static void DoCApplyMatchSettingsclosingDuration(ColumnPatcher cp, Table<MatchSettings> tableA, int i1, Table<MatchSettings> tableB, int i2)
    {
        ref MatchSettings row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.closingDuration= cp.UnpackSingleFull();
            return;
        }
        row.closingDuration= cp.UnpackSingleFull(tableA.data[i1].closingDuration);
    }
    /// <summary>
    /// Packs freezeDuration as a float, either alone or with its tableA baseline.
    /// </summary>
    public static void DoCDiffMatchSettingsfreezeDuration(ColumnPatcher cp, Table<MatchSettings> tableA, int i1, Table<MatchSettings> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSingleFull(tableB.data[i2].freezeDuration);
            return;
        }
        cp.PackSingleFull(tableA.data[i1].freezeDuration,tableB.data[i2].freezeDuration);
    }
    /// <summary>
    /// Restores freezeDuration into tableB row i2.
    /// </summary>
    public static void DoCApplyMatchSettingsfreezeDuration(ColumnPatcher cp, Table<MatchSettings> tableA, int i1, Table<MatchSettings> tableB, int i2)
    {
        ref MatchSettings row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.freezeDuration= cp.UnpackSingleFull();
            return;
        }
        row.freezeDuration= cp.UnpackSingleFull(tableA.data[i1].freezeDuration);
    }
    /// <summary>
    /// Packs matchDuration as a float.
    /// </summary>
    public static void DoCDiffMatchSettingsmatchDuration(ColumnPatcher cp, Table<MatchSettings> tableA, int i1, Table<MatchSettings> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSingleFull(tableB.data[i2].matchDuration);
            return;
        }
        cp.PackSingleFull(tableA.data[i1].matchDuration,tableB.data[i2].matchDuration);
    }
    /// <summary>
    /// Restores matchDuration. The no-argument UnpackSingleFull is used only when i1 is -1.
    /// </summary>
    public static void DoCApplyMatchSettingsmatchDuration(ColumnPatcher cp, Table<MatchSettings> tableA, int i1, Table<MatchSettings> tableB, int i2)
    {
        ref MatchSettings row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.matchDuration= cp.UnpackSingleFull();
            return;
        }
        row.matchDuration= cp.UnpackSingleFull(tableA.data[i1].matchDuration);
    }
    /// <summary>
    /// Packs mimimumAvatarsToStart as a signed 32-bit integer.
    /// </summary>
    public static void DoCDiffMatchSettingsmimimumAvatarsToStart(ColumnPatcher cp, Table<MatchSettings> tableA, int i1, Table<MatchSettings> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].mimimumAvatarsToStart);
            return;
        }
        cp.PackSInt32(tableA.data[i1].mimimumAvatarsToStart,tableB.data[i2].mimimumAvatarsToStart);
    }
    /// <summary>
    /// Restores mimimumAvatarsToStart into tableB row i2, using the tableA baseline when present.
    /// </summary>
    public static void DoCApplyMatchSettingsmimimumAvatarsToStart(ColumnPatcher cp, Table<MatchSettings> tableA, int i1, Table<MatchSettings> tableB, int i2)
    {
        ref MatchSettings row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.mimimumAvatarsToStart= cp.UnpackSInt32();
            return;
        }
        row.mimimumAvatarsToStart= cp.UnpackSInt32(tableA.data[i1].mimimumAvatarsToStart);
    }
    /// <summary>
    /// matchMode is an enum. It is cast to UInt32 for packing, and both the baseline and the new
    /// value are cast the same way. Example: a mode whose underlying value is 3 is packed as 3u.
    /// </summary>
    public static void DoCDiffMatchStatematchMode(ColumnPatcher cp, Table<MatchState> tableA, int i1, Table<MatchState> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackUInt32((UInt32)tableB.data[i2].matchMode);
            return;
        }
        cp.PackUInt32((UInt32)tableA.data[i1].matchMode,(UInt32)tableB.data[i2].matchMode);
    }
    /// <summary>
    /// Restores matchMode by casting the unpacked UInt32 back to MatchMode. The cast does not check
    /// the value, so any number read becomes a MatchMode even if it names no defined member.
    /// </summary>
    public static void DoCApplyMatchStatematchMode(ColumnPatcher cp, Table<MatchState> tableA, int i1, Table<MatchState> tableB, int i2)
    {
        ref MatchState row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.matchMode= (MatchMode)cp.UnpackUInt32();
            return;
        }
        // The baseline is cast to UInt32 here too, so it has the same form the diff passed in.
        row.matchMode= (MatchMode)cp.UnpackUInt32((UInt32)tableA.data[i1].matchMode);
    }
    /// <summary>
    /// Packs matchModeSwitchTime as a signed 32-bit integer.
    /// </summary>
    public static void DoCDiffMatchStatematchModeSwitchTime(ColumnPatcher cp, Table<MatchState> tableA, int i1, Table<MatchState> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].matchModeSwitchTime);
            return;
        }
        cp.PackSInt32(tableA.data[i1].matchModeSwitchTime,tableB.data[i2].matchModeSwitchTime);
    }
    /// <summary>
    /// Restores matchModeSwitchTime into tableB row i2.
    /// </summary>
    public static void DoCApplyMatchStatematchModeSwitchTime(ColumnPatcher cp, Table<MatchState> tableA, int i1, Table<MatchState> tableB, int i2)
    {
        ref MatchState row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.matchModeSwitchTime= cp.UnpackSInt32();
            return;
        }
        row.matchModeSwitchTime= cp.UnpackSInt32(tableA.data[i1].matchModeSwitchTime);
    }
    /// <summary>
    /// The first ScoringSettings column. personalRewardForAvatar is packed as SInt32 using the
    /// usual baseline rule.
    /// </summary>
    public static void DoCDiffScoringSettingspersonalRewardForAvatar(ColumnPatcher cp, Table<ScoringSettings> tableA, int i1, Table<ScoringSettings> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].personalRewardForAvatar);
            return;
        }
        cp.PackSInt32(tableA.data[i1].personalRewardForAvatar,tableB.data[i2].personalRewardForAvatar);
    }
    /// <summary>
    /// Restores personalRewardForAvatar, using tableA row i1 as the baseline unless i1 is -1.
    /// </summary>
    public static void DoCApplyScoringSettingspersonalRewardForAvatar(ColumnPatcher cp, Table<ScoringSettings> tableA, int i1, Table<ScoringSettings> tableB, int i2)
    {
        ref ScoringSettings row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.personalRewardForAvatar= cp.UnpackSInt32();
            return;
        }
        row.personalRewardForAvatar= cp.UnpackSInt32(tableA.data[i1].personalRewardForAvatar);
    }
    /// <summary>
    /// Packs personalRewardForZombie.
    /// </summary>
    public static void DoCDiffScoringSettingspersonalRewardForZombie(ColumnPatcher cp, Table<ScoringSettings> tableA, int i1, Table<ScoringSettings> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].personalRewardForZombie);
            return;
        }
        cp.PackSInt32(tableA.data[i1].personalRewardForZombie,tableB.data[i2].personalRewardForZombie);
    }
    /// <summary>
    /// Restores personalRewardForZombie into tableB row i2.
    /// </summary>
    public static void DoCApplyScoringSettingspersonalRewardForZombie(ColumnPatcher cp, Table<ScoringSettings> tableA, int i1, Table<ScoringSettings> tableB, int i2)
    {
        ref ScoringSettings row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.personalRewardForZombie= cp.UnpackSInt32();
            return;
        }
        row.personalRewardForZombie= cp.UnpackSInt32(tableA.data[i1].personalRewardForZombie);
    }
    /// <summary>
    /// Packs teamRewardForAvatar, with the tableA value first when a baseline exists.
    /// </summary>
    public static void DoCDiffScoringSettingsteamRewardForAvatar(ColumnPatcher cp, Table<ScoringSettings> tableA, int i1, Table<ScoringSettings> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].teamRewardForAvatar);
            return;
        }
        cp.PackSInt32(tableA.data[i1].teamRewardForAvatar,tableB.data[i2].teamRewardForAvatar);
    }
    /// <summary>
    /// Restores teamRewardForAvatar.
    /// </summary>
    public static void DoCApplyScoringSettingsteamRewardForAvatar(ColumnPatcher cp, Table<ScoringSettings> tableA, int i1, Table<ScoringSettings> tableB, int i2)
    {
        ref ScoringSettings row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.teamRewardForAvatar= cp.UnpackSInt32();
            return;
        }
        row.teamRewardForAvatar= cp.UnpackSInt32(tableA.data[i1].teamRewardForAvatar);
    }
    /// <summary>
    /// Packs teamRewardForZombie.
    /// </summary>
    public static void DoCDiffScoringSettingsteamRewardForZombie(ColumnPatcher cp, Table<ScoringSettings> tableA, int i1, Table<ScoringSettings> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].teamRewardForZombie);
            return;
        }
        cp.PackSInt32(tableA.data[i1].teamRewardForZombie,tableB.data[i2].teamRewardForZombie);
    }
    /// <summary>
    /// Restores teamRewardForZombie into the aliased row.
    /// </summary>
    public static void DoCApplyScoringSettingsteamRewardForZombie(ColumnPatcher cp, Table<ScoringSettings> tableA, int i1, Table<ScoringSettings> tableB, int i2)
    {
        ref ScoringSettings row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.teamRewardForZombie= cp.UnpackSInt32();
            return;
        }
        row.teamRewardForZombie= cp.UnpackSInt32(tableA.data[i1].teamRewardForZombie);
    }
    /// <summary>
    /// Packs teamScoreToWin as a signed 32-bit value.
    /// </summary>
    public static void DoCDiffScoringSettingsteamScoreToWin(ColumnPatcher cp, Table<ScoringSettings> tableA, int i1, Table<ScoringSettings> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].teamScoreToWin);
            return;
        }
        cp.PackSInt32(tableA.data[i1].teamScoreToWin,tableB.data[i2].teamScoreToWin);
    }
    /// <summary>
    /// Restores teamScoreToWin. The baseline is taken from tableA only when i1 is not -1.
    /// </summary>
    public static void DoCApplyScoringSettingsteamScoreToWin(ColumnPatcher cp, Table<ScoringSettings> tableA, int i1, Table<ScoringSettings> tableB, int i2)
    {
        ref ScoringSettings row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.teamScoreToWin= cp.UnpackSInt32();
            return;
        }
        row.teamScoreToWin= cp.UnpackSInt32(tableA.data[i1].teamScoreToWin);
    }
    /// <summary>
    /// Packs the Team mask as one signed 32-bit integer. No individual bits are handled here, so a
    /// mask with the top bit set is simply passed as a negative int.
    /// </summary>
    public static void DoCDiffTeammask(ColumnPatcher cp, Table<Team> tableA, int i1, Table<Team> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].mask);
            return;
        }
        cp.PackSInt32(tableA.data[i1].mask,tableB.data[i2].mask);
    }
    /// <summary>
    /// Restores mask into tableB row i2 as a whole int, using the tableA mask as the baseline when
    /// present.
    /// </summary>
    public static void DoCApplyTeammask(ColumnPatcher cp, Table<Team> tableA, int i1, Table<Team> tableB, int i2)
    {
        ref Team row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.mask= cp.UnpackSInt32();
            return;
        }
        row.mask= cp.UnpackSInt32(tableA.data[i1].mask);
    }
    /// <summary>
    /// The first TeamScore column. bestManScore is packed with SInt32 using the same
    /// absolute-or-baseline choice.
    /// </summary>
    public static void DoCDiffTeamScorebestManScore(ColumnPatcher cp, Table<TeamScore> tableA, int i1, Table<TeamScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].bestManScore);
            return;
        }
        cp.PackSInt32(tableA.data[i1].bestManScore,tableB.data[i2].bestManScore);
    }
    /// <summary>
    /// Restores bestManScore into tableB row i2.
    /// </summary>
    public static void DoCApplyTeamScorebestManScore(ColumnPatcher cp, Table<TeamScore> tableA, int i1, Table<TeamScore> tableB, int i2)
    {
        ref TeamScore row = ref tableB.data[i2];
        if (i1 == -1)
        {
            row.bestManScore= cp.UnpackSInt32();
            return;
        }
        row.bestManScore= cp.UnpackSInt32(tableA.data[i1].bestManScore);
    }
    /// <summary>
    /// Packs TeamScore score, which is distinct from the ClientScore score column. When i1 is not
    /// -1, tableA's score is passed as the baseline ahead of tableB's.
    /// </summary>
    public static void DoCDiffTeamScorescore(ColumnPatcher cp, Table<TeamScore> tableA, int i1, Table<TeamScore> tableB, int i2)
    {
        if (i1 == -1)
        {
            cp.PackSInt32(tableB.data[i2].score);
            return;
        }
        cp.PackSInt32(tableA.data[i1].score,tableB.data[i2].score);
    }
}
