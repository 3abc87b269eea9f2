/*
 * Table set of award components, with one ES.Table field per award type and rows keyed by id. It
 * derives from ES.TableSet over itself, so DataPackerGame.Init<AchievementTables> sets up its
 * reset, clear, copy and merge actions and a ComponentPacker for each element type.
 */
namespace Common.Game
{
    public class AchievementTables : ES.TableSet<AchievementTables>
    {
        public ES.Table<AssistKill> assistKill;
        public ES.Table<AwardedClient> awardedClient;
        public ES.Table<BackStab> backStab;
        public ES.Table<ComeBack> comeBack;
        public ES.Table<DoubleHeadShot> doubleHeadShot;
        public ES.Table<DoubleKill> doubleKill;
        public ES.Table<FarKill> farKill;
        public ES.Table<FirstKill> firstKill;
        public ES.Table<HeadShot> headShot;
        public ES.Table<JumpKill> jumpkill;
        public ES.Table<Kill> kill;
        public ES.Table<KingSlayer> kingSlayer;
        public ES.Table<MultiKill> multiKill;
        public ES.Table<QuadrupleKill> quadrupleKill;
        public ES.Table<RescueKill> rescueKill;
        public ES.Table<Rescuer> rescuer;
        public ES.Table<Revenge> revenge;
        /// <summary>
        /// The field named suicide holds SelfKill rows, not the Suicide struct.
        /// </summary>
        public ES.Table<SelfKill> suicide;
        public ES.Table<TeamKill> teamKill;
        public ES.Table<TripleKill> tripleKill;
        public ES.Table<ZombieKill> zombieKill;
    }
}
