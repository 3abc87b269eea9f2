using System;
using ES;
using Common;
using Common.Game;
using BEPUutilities;

public static partial class ILGenerated
{
    public static void DoCDiffClientScorecrouchTime(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].crouchTime);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].crouchTime,tableB.data[handleB].crouchTime);
    }
    public static void DoCApplyClientScorecrouchTime(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.crouchTime= cpC.UnpackSInt32();
            return;
        }
        row.crouchTime= cpC.UnpackSInt32(tableA.data[handleA].crouchTime);
    }
    public static void DoCDiffClientScoredamage(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].damage);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].damage,tableB.data[handleB].damage);
    }
    public static void DoCApplyClientScoredamage(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.damage= cpC.UnpackSInt32();
            return;
        }
        row.damage= cpC.UnpackSInt32(tableA.data[handleA].damage);
    }
    public static void DoCDiffClientScoredeaths(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].deaths);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].deaths,tableB.data[handleB].deaths);
    }
    public static void DoCApplyClientScoredeaths(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.deaths= cpC.UnpackSInt32();
            return;
        }
        row.deaths= cpC.UnpackSInt32(tableA.data[handleA].deaths);
    }
    public static void DoCDiffClientScoreflyDistance(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSingleFull(tableB.data[handleB].flyDistance);
            return;
        }
        cpC.PackSingleFull(tableA.data[handleA].flyDistance,tableB.data[handleB].flyDistance);
    }
    public static void DoCApplyClientScoreflyDistance(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.flyDistance= cpC.UnpackSingleFull();
            return;
        }
        row.flyDistance= cpC.UnpackSingleFull(tableA.data[handleA].flyDistance);
    }
    public static void DoCDiffClientScoreheadshots(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].headshots);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].headshots,tableB.data[handleB].headshots);
    }
    public static void DoCApplyClientScoreheadshots(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.headshots= cpC.UnpackSInt32();
            return;
        }
        row.headshots= cpC.UnpackSInt32(tableA.data[handleA].headshots);
    }
    public static void DoCDiffClientScorehipShots(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].hipShots);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].hipShots,tableB.data[handleB].hipShots);
    }
    public static void DoCApplyClientScorehipShots(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.hipShots= cpC.UnpackSInt32();
            return;
        }
        row.hipShots= cpC.UnpackSInt32(tableA.data[handleA].hipShots);
    }
    public static void DoCDiffClientScorehits(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].hits);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].hits,tableB.data[handleB].hits);
    }
    public static void DoCApplyClientScorehits(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.hits= cpC.UnpackSInt32();
            return;
        }
        row.hits= cpC.UnpackSInt32(tableA.data[handleA].hits);
    }
    public static void DoCDiffClientScorejumpCount(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].jumpCount);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].jumpCount,tableB.data[handleB].jumpCount);
    }
    public static void DoCApplyClientScorejumpCount(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.jumpCount= cpC.UnpackSInt32();
            return;
        }
        row.jumpCount= cpC.UnpackSInt32(tableA.data[handleA].jumpCount);
    }
    public static void DoCDiffClientScorekilledEnemyTeam(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].killedEnemyTeam);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].killedEnemyTeam,tableB.data[handleB].killedEnemyTeam);
    }
    public static void DoCApplyClientScorekilledEnemyTeam(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.killedEnemyTeam= cpC.UnpackSInt32();
            return;
        }
        row.killedEnemyTeam= cpC.UnpackSInt32(tableA.data[handleA].killedEnemyTeam);
    }
    public static void DoCDiffClientScorekills(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].kills);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].kills,tableB.data[handleB].kills);
    }
    public static void DoCApplyClientScorekills(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.kills= cpC.UnpackSInt32();
            return;
        }
        row.kills= cpC.UnpackSInt32(tableA.data[handleA].kills);
    }
    public static void DoCDiffClientScoreplayingTime(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].playingTime);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].playingTime,tableB.data[handleB].playingTime);
    }
    public static void DoCApplyClientScoreplayingTime(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.playingTime= cpC.UnpackSInt32();
            return;
        }
        row.playingTime= cpC.UnpackSInt32(tableA.data[handleA].playingTime);
    }
    public static void DoCDiffClientScoreqteDeaths(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].qteDeaths);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].qteDeaths,tableB.data[handleB].qteDeaths);
    }
    public static void DoCApplyClientScoreqteDeaths(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.qteDeaths= cpC.UnpackSInt32();
            return;
        }
        row.qteDeaths= cpC.UnpackSInt32(tableA.data[handleA].qteDeaths);
    }
    public static void DoCDiffClientScoreqteKills(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].qteKills);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].qteKills,tableB.data[handleB].qteKills);
    }
    public static void DoCApplyClientScoreqteKills(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.qteKills= cpC.UnpackSInt32();
            return;
        }
        row.qteKills= cpC.UnpackSInt32(tableA.data[handleA].qteKills);
    }
    public static void DoCDiffClientScoreregeneration(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].regeneration);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].regeneration,tableB.data[handleB].regeneration);
    }
    public static void DoCApplyClientScoreregeneration(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.regeneration= cpC.UnpackSInt32();
            return;
        }
        row.regeneration= cpC.UnpackSInt32(tableA.data[handleA].regeneration);
    }
    public static void DoCDiffClientScorerescuedTeam(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].rescuedTeam);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].rescuedTeam,tableB.data[handleB].rescuedTeam);
    }
    public static void DoCApplyClientScorerescuedTeam(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.rescuedTeam= cpC.UnpackSInt32();
            return;
        }
        row.rescuedTeam= cpC.UnpackSInt32(tableA.data[handleA].rescuedTeam);
    }
    public static void DoCDiffClientScorerescues(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].rescues);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].rescues,tableB.data[handleB].rescues);
    }
    public static void DoCApplyClientScorerescues(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.rescues= cpC.UnpackSInt32();
            return;
        }
        row.rescues= cpC.UnpackSInt32(tableA.data[handleA].rescues);
    }
    public static void DoCDiffClientScorerunDistance(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSingleFull(tableB.data[handleB].runDistance);
            return;
        }
        cpC.PackSingleFull(tableA.data[handleA].runDistance,tableB.data[handleB].runDistance);
    }
    public static void DoCApplyClientScorerunDistance(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.runDistance= cpC.UnpackSingleFull();
            return;
        }
        row.runDistance= cpC.UnpackSingleFull(tableA.data[handleA].runDistance);
    }
    public static void DoCDiffClientScorescore(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].score);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].score,tableB.data[handleB].score);
    }
    public static void DoCApplyClientScorescore(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.score= cpC.UnpackSInt32();
            return;
        }
        row.score= cpC.UnpackSInt32(tableA.data[handleA].score);
    }
    public static void DoCDiffClientScoreshots(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].shots);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].shots,tableB.data[handleB].shots);
    }
    public static void DoCApplyClientScoreshots(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.shots= cpC.UnpackSInt32();
            return;
        }
        row.shots= cpC.UnpackSInt32(tableA.data[handleA].shots);
    }
    public static void DoCDiffClientScorewalkDistance(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSingleFull(tableB.data[handleB].walkDistance);
            return;
        }
        cpC.PackSingleFull(tableA.data[handleA].walkDistance,tableB.data[handleB].walkDistance);
    }
    public static void DoCApplyClientScorewalkDistance(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.walkDistance= cpC.UnpackSingleFull();
            return;
        }
        row.walkDistance= cpC.UnpackSingleFull(tableA.data[handleA].walkDistance);
    }
    public static void DoCDiffClientScorezombieKills(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].zombieKills);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].zombieKills,tableB.data[handleB].zombieKills);
    }
    public static void DoCApplyClientScorezombieKills(ColumnPatcher cp, Table<ClientScore> tableA, int handleA, Table<ClientScore> tableB, int handleB)
    {
        ref ClientScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.zombieKills= cpC.UnpackSInt32();
            return;
        }
        row.zombieKills= cpC.UnpackSInt32(tableA.data[handleA].zombieKills);
    }
    public static void DoCDiffMatchSettingsclosingDuration(ColumnPatcher cp, Table<MatchSettings> tableA, int handleA, Table<MatchSettings> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSingleFull(tableB.data[handleB].closingDuration);
            return;
        }
        cpC.PackSingleFull(tableA.data[handleA].closingDuration,tableB.data[handleB].closingDuration);
    }
    public static void DoCApplyMatchSettingsclosingDuration(ColumnPatcher cp, Table<MatchSettings> tableA, int handleA, Table<MatchSettings> tableB, int handleB)
    {
        ref MatchSettings row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.closingDuration= cpC.UnpackSingleFull();
            return;
        }
        row.closingDuration= cpC.UnpackSingleFull(tableA.data[handleA].closingDuration);
    }
    public static void DoCDiffMatchSettingsfreezeDuration(ColumnPatcher cp, Table<MatchSettings> tableA, int handleA, Table<MatchSettings> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSingleFull(tableB.data[handleB].freezeDuration);
            return;
        }
        cpC.PackSingleFull(tableA.data[handleA].freezeDuration,tableB.data[handleB].freezeDuration);
    }
    public static void DoCApplyMatchSettingsfreezeDuration(ColumnPatcher cp, Table<MatchSettings> tableA, int handleA, Table<MatchSettings> tableB, int handleB)
    {
        ref MatchSettings row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.freezeDuration= cpC.UnpackSingleFull();
            return;
        }
        row.freezeDuration= cpC.UnpackSingleFull(tableA.data[handleA].freezeDuration);
    }
    public static void DoCDiffMatchSettingsmatchDuration(ColumnPatcher cp, Table<MatchSettings> tableA, int handleA, Table<MatchSettings> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSingleFull(tableB.data[handleB].matchDuration);
            return;
        }
        cpC.PackSingleFull(tableA.data[handleA].matchDuration,tableB.data[handleB].matchDuration);
    }
    public static void DoCApplyMatchSettingsmatchDuration(ColumnPatcher cp, Table<MatchSettings> tableA, int handleA, Table<MatchSettings> tableB, int handleB)
    {
        ref MatchSettings row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.matchDuration= cpC.UnpackSingleFull();
            return;
        }
        row.matchDuration= cpC.UnpackSingleFull(tableA.data[handleA].matchDuration);
    }
    public static void DoCDiffMatchSettingsmimimumAvatarsToStart(ColumnPatcher cp, Table<MatchSettings> tableA, int handleA, Table<MatchSettings> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].mimimumAvatarsToStart);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].mimimumAvatarsToStart,tableB.data[handleB].mimimumAvatarsToStart);
    }
    public static void DoCApplyMatchSettingsmimimumAvatarsToStart(ColumnPatcher cp, Table<MatchSettings> tableA, int handleA, Table<MatchSettings> tableB, int handleB)
    {
        ref MatchSettings row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.mimimumAvatarsToStart= cpC.UnpackSInt32();
            return;
        }
        row.mimimumAvatarsToStart= cpC.UnpackSInt32(tableA.data[handleA].mimimumAvatarsToStart);
    }
    public static void DoCDiffMatchStatematchMode(ColumnPatcher cp, Table<MatchState> tableA, int handleA, Table<MatchState> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackUInt32((UInt32)tableB.data[handleB].matchMode);
            return;
        }
        cpC.PackUInt32((UInt32)tableA.data[handleA].matchMode,(UInt32)tableB.data[handleB].matchMode);
    }
    public static void DoCApplyMatchStatematchMode(ColumnPatcher cp, Table<MatchState> tableA, int handleA, Table<MatchState> tableB, int handleB)
    {
        ref MatchState row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.matchMode= (MatchMode)cpC.UnpackUInt32();
            return;
        }
        row.matchMode= (MatchMode)cpC.UnpackUInt32((UInt32)tableA.data[handleA].matchMode);
    }
    public static void DoCDiffMatchStatematchModeSwitchTime(ColumnPatcher cp, Table<MatchState> tableA, int handleA, Table<MatchState> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].matchModeSwitchTime);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].matchModeSwitchTime,tableB.data[handleB].matchModeSwitchTime);
    }
    public static void DoCApplyMatchStatematchModeSwitchTime(ColumnPatcher cp, Table<MatchState> tableA, int handleA, Table<MatchState> tableB, int handleB)
    {
        ref MatchState row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.matchModeSwitchTime= cpC.UnpackSInt32();
            return;
        }
        row.matchModeSwitchTime= cpC.UnpackSInt32(tableA.data[handleA].matchModeSwitchTime);
    }
    public static void DoCDiffScoringSettingspersonalRewardForAvatar(ColumnPatcher cp, Table<ScoringSettings> tableA, int handleA, Table<ScoringSettings> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].personalRewardForAvatar);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].personalRewardForAvatar,tableB.data[handleB].personalRewardForAvatar);
    }
    public static void DoCApplyScoringSettingspersonalRewardForAvatar(ColumnPatcher cp, Table<ScoringSettings> tableA, int handleA, Table<ScoringSettings> tableB, int handleB)
    {
        ref ScoringSettings row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.personalRewardForAvatar= cpC.UnpackSInt32();
            return;
        }
        row.personalRewardForAvatar= cpC.UnpackSInt32(tableA.data[handleA].personalRewardForAvatar);
    }
    public static void DoCDiffScoringSettingspersonalRewardForZombie(ColumnPatcher cp, Table<ScoringSettings> tableA, int handleA, Table<ScoringSettings> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].personalRewardForZombie);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].personalRewardForZombie,tableB.data[handleB].personalRewardForZombie);
    }
    public static void DoCApplyScoringSettingspersonalRewardForZombie(ColumnPatcher cp, Table<ScoringSettings> tableA, int handleA, Table<ScoringSettings> tableB, int handleB)
    {
        ref ScoringSettings row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.personalRewardForZombie= cpC.UnpackSInt32();
            return;
        }
        row.personalRewardForZombie= cpC.UnpackSInt32(tableA.data[handleA].personalRewardForZombie);
    }
    public static void DoCDiffScoringSettingsteamRewardForAvatar(ColumnPatcher cp, Table<ScoringSettings> tableA, int handleA, Table<ScoringSettings> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].teamRewardForAvatar);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].teamRewardForAvatar,tableB.data[handleB].teamRewardForAvatar);
    }
    public static void DoCApplyScoringSettingsteamRewardForAvatar(ColumnPatcher cp, Table<ScoringSettings> tableA, int handleA, Table<ScoringSettings> tableB, int handleB)
    {
        ref ScoringSettings row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.teamRewardForAvatar= cpC.UnpackSInt32();
            return;
        }
        row.teamRewardForAvatar= cpC.UnpackSInt32(tableA.data[handleA].teamRewardForAvatar);
    }
    public static void DoCDiffScoringSettingsteamRewardForZombie(ColumnPatcher cp, Table<ScoringSettings> tableA, int handleA, Table<ScoringSettings> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].teamRewardForZombie);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].teamRewardForZombie,tableB.data[handleB].teamRewardForZombie);
    }
    public static void DoCApplyScoringSettingsteamRewardForZombie(ColumnPatcher cp, Table<ScoringSettings> tableA, int handleA, Table<ScoringSettings> tableB, int handleB)
    {
        ref ScoringSettings row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.teamRewardForZombie= cpC.UnpackSInt32();
            return;
        }
        row.teamRewardForZombie= cpC.UnpackSInt32(tableA.data[handleA].teamRewardForZombie);
    }
    public static void DoCDiffScoringSettingsteamScoreToWin(ColumnPatcher cp, Table<ScoringSettings> tableA, int handleA, Table<ScoringSettings> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].teamScoreToWin);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].teamScoreToWin,tableB.data[handleB].teamScoreToWin);
    }
    public static void DoCApplyScoringSettingsteamScoreToWin(ColumnPatcher cp, Table<ScoringSettings> tableA, int handleA, Table<ScoringSettings> tableB, int handleB)
    {
        ref ScoringSettings row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.teamScoreToWin= cpC.UnpackSInt32();
            return;
        }
        row.teamScoreToWin= cpC.UnpackSInt32(tableA.data[handleA].teamScoreToWin);
    }
    public static void DoCDiffTeammask(ColumnPatcher cp, Table<Team> tableA, int handleA, Table<Team> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].mask);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].mask,tableB.data[handleB].mask);
    }
    public static void DoCApplyTeammask(ColumnPatcher cp, Table<Team> tableA, int handleA, Table<Team> tableB, int handleB)
    {
        ref Team row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.mask= cpC.UnpackSInt32();
            return;
        }
        row.mask= cpC.UnpackSInt32(tableA.data[handleA].mask);
    }
    public static void DoCDiffTeamScorebestManScore(ColumnPatcher cp, Table<TeamScore> tableA, int handleA, Table<TeamScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].bestManScore);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].bestManScore,tableB.data[handleB].bestManScore);
    }
    public static void DoCApplyTeamScorebestManScore(ColumnPatcher cp, Table<TeamScore> tableA, int handleA, Table<TeamScore> tableB, int handleB)
    {
        ref TeamScore row = ref tableB.data[handleB];
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            row.bestManScore= cpC.UnpackSInt32();
            return;
        }
        row.bestManScore= cpC.UnpackSInt32(tableA.data[handleA].bestManScore);
    }
    public static void DoCDiffTeamScorescore(ColumnPatcher cp, Table<TeamScore> tableA, int handleA, Table<TeamScore> tableB, int handleB)
    {
        ColumnPatcher cpC = cp;
        if (handleA == -1)
        {
            cpC.PackSInt32(tableB.data[handleB].score);
            return;
        }
        cpC.PackSInt32(tableA.data[handleA].score,tableB.data[handleB].score);
    }
}
