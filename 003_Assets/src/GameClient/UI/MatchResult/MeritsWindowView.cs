/*
 * Builds the merits panel of the match result screen. Awake caches the window's Animation, the
 * achievement icon prefab and the icon container, and builds a table that gives each achievement
 * flag its tooltip text, icon sprite and tooltip color. Show plays the entry clip and creates one
 * icon for each flag set in the static player statistics. It then starts a coroutine that plays
 * each icon's own clip in turn, and writes every statistic into its label. The Move methods only
 * play slide clips, and ShowInstantly jumps the entry clip to its end without creating icons or
 * filling statistics.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Debug;
using GameClient.UI.MainMenu;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MatchResult
{
    public class MeritsWindowView : MonoBehaviour, IReferencingObject
    {
        /// <summary>
        /// Seconds between the starts of consecutive icon animations; with four icons and 0.25, the
        /// last icon starts 0.75 s after the first.
        /// </summary>
        public float delayBetweenAchievementsSpawn = 0.25f;

        /// <summary>
        /// Prefix joined with each sprite name inside AchievementInfo before Resources.Load.
        /// </summary>
        private const string ACHIEVEMENT_ICON_RESOURCES_FOLDER_PATH = "Textures/UI/HUD/";
        /// <summary>
        /// Shared path prefix of the value labels written by FillStatistics.
        /// </summary>
        private const string STATISTICS_OBJECTS_PATH = "ScrollView*/Merits*/Statistics*/";
        Animation anim;
        GameObject achievementTemplate;
        Transform achievementsContainer;
        /// <summary>
        /// Filled once in Awake. InstantiateAchievementsSmoothly iterates only these keys, so a
        /// flag with no entry here is never shown, and the lookups in AddAchievement and the
        /// tooltip callbacks rely on every shown key being present.
        /// </summary>
        Dictionary<MatchResultModel.PlayerStatistics.Achievement, AchievementInfo> achievements;

        public void InitReferences()
        {

        }
    
        /// <summary>
        /// Show depends on anim, the template and the container set here.
        /// </summary>
        void Awake()
        {
            this.anim = this.GetComponent<Animation>();
            this.achievementTemplate = UnityEngine.Resources.Load<GameObject>("Prefabs/UI/HUD/AchievementTemplate");
            this.achievementsContainer = this.transform.FindChildComponent<Transform>("ScrollView*/Merits*/Achievements*");
            
			// Each AchievementInfo loads its sprite as it is built, so all seventeen icons are
			// loaded during Awake; Dictionary.Add throws if a key repeats.
			Dictionary<MatchResultModel.PlayerStatistics.Achievement, AchievementInfo> d = new Dictionary<MatchResultModel.PlayerStatistics.Achievement, AchievementInfo>();
			d.Add(MatchResultModel.PlayerStatistics.Achievement.Cowboy,  new AchievementInfo( "БОЛЬШЕ ВСЕХ СТРЕЛЯЛ ОТ БЕДРА",  "pacifist",  Color.red ));
			d.Add(MatchResultModel.PlayerStatistics.Achievement.Dancer,  new AchievementInfo( "МЕНЬШЕ ВСЕХ УМЕР ЗА МАТЧ",  "rescuer",  Color.green ));
			d.Add(MatchResultModel.PlayerStatistics.Achievement.Fighter, new AchievementInfo( "НАНЕС БОЛЬШЕ ВСЕХ УРОНА ЗА МАТЧ", "headshot2", Color.green ));
			d.Add(MatchResultModel.PlayerStatistics.Achievement.Freshmeat,  new AchievementInfo( "БОЛЬШЕ ВСЕХ КОРМИЛ ЗОМБИ",  "zombiekiller",  Color.red ));
			d.Add(MatchResultModel.PlayerStatistics.Achievement.Juggernaut, new AchievementInfo( "НАНЕС БОЛЬШЕ ВСЕХ УРОНА ЗА ЖИЗНЬ", "rescuekill", Color.green ));
			d.Add(MatchResultModel.PlayerStatistics.Achievement.KillingMachine,  new AchievementInfo( "БОЛЬШЕ ВСЕХ УБИЛ ЗА МАТЧ",  "teamkillT",  Color.green ));
			d.Add(MatchResultModel.PlayerStatistics.Achievement.Loafer, new AchievementInfo( "ДОЛЬШЕ ВСЕХ НЕ ИГРАЛ", "zombiekiller", Color.red ));
			d.Add(MatchResultModel.PlayerStatistics.Achievement.LowerThanGrass,  new AchievementInfo( "ПРОСИДЕЛ ДОЛЬШЕ ВСЕХ ЗА МАТЧ",  "pacifist",  Color.green ));
			d.Add(MatchResultModel.PlayerStatistics.Achievement.Miser, new AchievementInfo( "МЕНЬШЕ ВСЕХ СТРЕЛЯЛ", "pacifist", Color.red ));
			d.Add(MatchResultModel.PlayerStatistics.Achievement.MotherTeresa,  new AchievementInfo( "СПАС ВСЮ КОМАНДУ ЗА МАТЧ",  "zombiekiller",  Color.green ));
			d.Add(MatchResultModel.PlayerStatistics.Achievement.MyFirstGame, new AchievementInfo( "БОЛЬШЕ ВСЕХ УМИРАЛ", "suicide", Color.red ));
			d.Add(MatchResultModel.PlayerStatistics.Achievement.Punisher,  new AchievementInfo( "БОЛЬШЕ ВСЕХ УБИЛ СО СПИНЫ ЗА МАТЧ",  "farkill",  Color.green ));
			d.Add(MatchResultModel.PlayerStatistics.Achievement.Rambo, new AchievementInfo( "ПРОИЗВЕЛ БОЛЬШЕ ВСЕХ ВЫСТРЕЛОВ ЗА МАТЧ", "jumpkill", Color.green ));
			d.Add(MatchResultModel.PlayerStatistics.Achievement.Reaper,  new AchievementInfo( "УБИЛ ВСЮ КОМАНДУ ЗА МАТЧ",  "teamkill",  Color.green ));
			d.Add(MatchResultModel.PlayerStatistics.Achievement.Runner,  new AchievementInfo( "ПРОБЕЖАЛ БОЛЬШЕ ВСЕХ ЗА МАТЧ",  "pacifist",  Color.green ));
			d.Add(MatchResultModel.PlayerStatistics.Achievement.TrueStory, new AchievementInfo( "НЕ УМИРАЛ", "zombiekiller", Color.green ));
			d.Add(MatchResultModel.PlayerStatistics.Achievement.TrueSurviver, new AchievementInfo( "БОЛЬШЕ ВСЕХ ОТРЕГЕНЕРИРОВАЛ ЗА МАТЧ", "rescuer", Color.green ));
			achievements = (d);
        }

        /// <summary>
        /// Icons are created before the coroutine that animates them is started, all in one frame.
        /// Nothing clears the container, so calling Show again adds a second set of icons, and the
        /// coroutine replays every child.
        /// </summary>
        public void Show()
        {   
            anim.Play("MeritsWindowShow");
            InstantiateAchievementsSmoothly();
            FillStatistics();
        }

        /// <summary>
        /// Setting the state time to the clip length lands on the final frame, so the window
        /// appears already in place; icons and statistics stay as they were.
        /// </summary>
        public void ShowInstantly()
        {
            anim.Play("MeritsWindowShow");
            anim["MeritsWindowShow"].time = anim["MeritsWindowShow"].length;
        }

        /// <summary>
        /// Each Move method plays one named slide clip; Animation.Play stops the other clips in the
        /// same layer on this component.
        /// </summary>
        public void MoveFromTopToMid()
        {
            anim.Play("MeritsWindowMoveTop-Mid");
        }

        public void MoveFromMidToLeft()
        {
            anim.Play("MeritsWindowMoveMid-Left");
        }

        public void MoveFromMidToRight()
        {
            anim.Play("MeritsWindowMoveMid-Right");
        }

        public void MoveFromRightToMid()
        {
            anim.Play("MeritsWindowMoveRight-Mid");
        }

        public void MoveFromLeftToMid()
        {
            anim.Play("MeritsWindowMoveLeft-Mid");
        }

        /// <summary>
        /// Creates one icon under the container. worldPositionStays is false, so the prefab keeps
        /// its local layout. The icon gets its sprite from the table, and hover callbacks show or
        /// hide a tooltip with that achievement's text and color.
        /// </summary>
        private void AddAchievement(MatchResultModel.PlayerStatistics.Achievement achievement)
        {
            GameObject instantiated = GameObject.Instantiate(this.achievementTemplate);
            instantiated.transform.SetParent(this.achievementsContainer, false);//parent

            Image image = instantiated.GetComponent<Image>();
            if(image != null)
            {
                // The sprite is null here if Resources.Load found no asset at the built path.
                image.sprite = this.achievements[achievement].Image;
            }
            else
            {
                image.enabled = false;
                ClientMonitor.logger.Warning(LogTag.PLAYER_STEP, "Achievement icon doesn't exists");
            }

            SelectableItemHandler item = instantiated.GetComponent<SelectableItemHandler>();
            // The lambdas capture the method parameter, so each icon keeps its own achievement;
            // the table is read again on every hover.
            item.OnPointerEnterCallback = () =>
            {
                MatchResultApplication.Instance.View.TooltipsPanelView.ShowTextTooltip(this.achievements[achievement].Text, this.achievements[achievement].Color);
            };
            item.OnPointerExitCallback = () =>
            {
                MatchResultApplication.Instance.View.TooltipsPanelView.HideTooltips();
            };
        }

        /// <summary>
        /// Reads the static MatchResultModel.playerStatistics rather than an instance model. Each
        /// value is written with its default ToString, so it appears without units or rounding.
        /// </summary>
        private void FillStatistics()
        {
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "MaxRunDistance*/value*").text = MatchResultModel.playerStatistics.maxRunDistance.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "TotalRunDistance*/value*").text = MatchResultModel.playerStatistics.totalRunDistance.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "PlayTime*/value*").text = MatchResultModel.playerStatistics.playTime.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "TotalAimTime*/value*").text = MatchResultModel.playerStatistics.totalAimTime.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "TotalCrouchTime*/value*").text = MatchResultModel.playerStatistics.totalCrouchTime.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "TotalShotCount*/value*").text = MatchResultModel.playerStatistics.totalShotCount.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "MaxShotCount*/value*").text = MatchResultModel.playerStatistics.maxShotCount.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "TotalJumpCount*/value*").text = MatchResultModel.playerStatistics.totalJumpCount.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "TotalBackStabCount*/value*").text = MatchResultModel.playerStatistics.totalBackStabCount.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "TotalCrouchKillCount*/value*").text = MatchResultModel.playerStatistics.totalCrouchKillCount.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "TotalAimKillCount*/value*").text = MatchResultModel.playerStatistics.totalAimKillCount.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "MaxKillCount*/value*").text = MatchResultModel.playerStatistics.maxKillCount.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "DeathCount*/value*").text = MatchResultModel.playerStatistics.deathCount.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "TotalAssistCount*/value*").text = MatchResultModel.playerStatistics.totalAssistCount.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "MaxAssistCount*/value*").text = MatchResultModel.playerStatistics.maxAssistCount.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "TotalFlyDistance*/value*").text = MatchResultModel.playerStatistics.totalFlyDistance.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "TotalZombieKillCount*/value*").text = MatchResultModel.playerStatistics.totalZomieKillCount.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "TotalQteKillCount*/value*").text = MatchResultModel.playerStatistics.totalQteKillCount.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "QteDeathCount*/value*").text = MatchResultModel.playerStatistics.qteDeathCount.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "TotalRescueCount*/value*").text = MatchResultModel.playerStatistics.totalRescueCount.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "MaxRescueCount*/value*").text = MatchResultModel.playerStatistics.maxRescueCount.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "TotalDamage*/value*").text = MatchResultModel.playerStatistics.totalDamage.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "MaxDamage*/value*").text = MatchResultModel.playerStatistics.maxDamage.ToString();
            this.transform.FindChildComponent<Text>(STATISTICS_OBJECTS_PATH + "TotalHitCount*/value*").text = MatchResultModel.playerStatistics.totalHitCount.ToString();
        }

        /// <summary>
        /// A key is shown only when all of its bits are set in the player's mask. For example, a
        /// mask holding only the Cowboy and Runner bits creates just those two icons. A key whose
        /// value is zero would pass for every player.
        /// </summary>
        private void InstantiateAchievementsSmoothly()
        {
            foreach(MatchResultModel.PlayerStatistics.Achievement key in this.achievements.Keys)
            {
                if((MatchResultModel.playerStatistics.achievements & key) == key)
                {
                    this.AddAchievement(key);
                }
            }

            // Started after all icons exist, so the coroutine sees every new child of the
            // container.
            this.StartCoroutine(this.PlayAchievementSpawnAnimations());
        }

        /// <summary>
        /// Walks the container's children in sibling order, starting each child's Animation and
        /// then waiting the set delay before the next. A child without an Animation component
        /// throws here, and after the last child the coroutine still waits one more delay.
        /// </summary>
        private IEnumerator PlayAchievementSpawnAnimations()
        {
            foreach(Transform goTransform in this.achievementsContainer)
            {
                goTransform.GetComponent<Animation>().Play();
                yield return new WaitForSeconds(this.delayBetweenAchievementsSpawn);
            }
        }

        /// <summary>
        /// Holds one achievement's tooltip text, its loaded icon sprite and its tooltip color; the
        /// private setters fix the values once the struct is built.
        /// </summary>
        struct AchievementInfo
        {
            public AchievementInfo(string text, string spriteName, Color color)
                : this()
            {
                this.Text = text;
                this.Image = UnityEngine.Resources.Load<Sprite>(ACHIEVEMENT_ICON_RESOURCES_FOLDER_PATH + spriteName);
                this.Color = color;
            }
            public string Text { get; private set; }
            public Sprite Image { get; private set; }
            public Color Color { get; private set; }
        }
    }
}
