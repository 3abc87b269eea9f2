/*
 * Shows the player's level, XP progress, name, currencies, rating, avatar and league badge. Awake
 * binds the child widgets and hides the avatar. InitReferences must then supply the model and
 * controller before RefreshUserInfo copies model values into the widgets. The avatar is loaded
 * asynchronously by URL and shown only when its texture arrives, and the league badge is loaded
 * from Resources by league number.
 */
using GameClient.Network;
using System;
using UnityEngine;
using UnityEngine.UI;
using GameClient.Resources;
using GameClient.Managers;
using Common;

namespace GameClient.UI.MainMenu.Views
{
    public sealed class UserInfoView : UnityEngine.MonoBehaviour, IReferencingObject
    {
        private const string LEAGUE_SPRITES_PATH = "Sprites/UI/HUD/MatchResult/League_0";

        private GameClient.UI.MainMenu.Controllers.UserInfoController controller;
        private GameClient.UI.MainMenu.Models.UserInfoModel model;
        private Image premiumBg;
        /// <summary>
        /// Write-only; assigns enabled only when the value differs from the current one.
        /// </summary>
        public bool PremiumBgEnabled
        {
            set
            {
                if(premiumBg.enabled != value)
                    {
                    premiumBg.enabled = value;
                }
            }
         }
        private Scrollbar xpImageScrollbar;
        private float xpImageSlideAreaWidth;
        private Text levelText;
        private Text nameText;
        private Text hardCurrencyAmountText;
        private Text softCurrencyAmountText;
        private Text ratingText;
        private Text xpText;
        private RawImage avatarImage;
        private Image leagueImage;
        private Subscription avatarImageSubscription;

        public void InitReferences()
        {
            controller = MainMenuApplication.Instance.Controller.UserInfoController;
            model = MainMenuApplication.Instance.Model.UserInfoModel;
        }

        private void Awake()
        {
            BindGameObjects();
        }

        private void BindGameObjects()
        {
            xpImageScrollbar = transform.FindChildComponent<Scrollbar>("XpProgressPanel*/XpProgress*/");
            xpText = transform.FindChildComponent<Text>("XpAmount*/Text*");
            // The width of the scrollbar's parent rect is read once, at bind time.
            xpImageSlideAreaWidth = xpImageScrollbar.transform.parent.GetComponent<RectTransform>().rect.width;
            levelText = transform.FindChildComponent<Text>("LevelBg*/Text*");
            nameText = transform.FindChildComponent<Text>("PlayerName*");
            hardCurrencyAmountText = transform.FindChildComponent<Text>("HardPanel*/Amount*");
            softCurrencyAmountText = transform.FindChildComponent<Text>("SoftPanel*/Amount*");            
            avatarImage = transform.FindChildComponent<RawImage>("Ava*/AvaImage*");
            ratingText = transform.FindChildComponent<Text>("RatingPoints*/Image*/Amount*");
            leagueImage = transform.FindChildComponent<Image>("RatingPoints*/Image*");
            premiumBg = transform.FindChildComponent<Image>("PremiumBg*");
            // Hidden until DownloadUserAvatar receives a texture.
            avatarImage.enabled = false;
        }

        public void RefreshUserInfo()
        {
            levelText.text = MainMenuApplication.Instance.Model.UserInfoModel.UserLevel.ToString();

            // The bar spans from the current level's threshold to the next one. Example: with 1000
            // for level 5, 1500 for level 6 and 1200 experience, needle is 200 and total is 500,
            // giving a bar of 0.4 and text "200/500". The current level must be a key in
            // LevelUpRequirements.
            int leftThreshold = AwardManager.Instance.LevelUpRequirements[model.UserLevel];
            // At the highest listed level there is no next key, so right equals left and total
            // becomes 0.
            int rightThreshold = AwardManager.Instance.LevelUpRequirements.ContainsKey(model.UserLevel + 1) ? AwardManager.Instance.LevelUpRequirements[model.UserLevel + 1] : leftThreshold;
            int needleRelativePosition = model.Experience - leftThreshold;
            int totalExperience = rightThreshold - leftThreshold;
            // The fraction is used whenever a next level exists; at the top level, with experience
            // at or past the threshold, the bar is set full instead of dividing by the zero total.
            if (AwardManager.Instance.LevelUpRequirements.ContainsKey(model.UserLevel + 1) || model.Experience < AwardManager.Instance.LevelUpRequirements[model.UserLevel])
            {
                xpImageScrollbar.size = (float)needleRelativePosition / (float)totalExperience;
            }
            else
            {
                xpImageScrollbar.size = 1.0f;
            }
            
            nameText.text = LobbyNet.instance.CurrentProfile.PlayerName;

            hardCurrencyAmountText.text = model.HardCurrency.ToString();
            softCurrencyAmountText.text = model.SoftCurrency.ToString();
            ratingText.text = model.Rating.ToString();

            xpText.text = String.Format("{0}/{1}", needleRelativePosition, totalExperience);

            DownloadUserAvatar();
            SetLeagueImage(model.League);
        }

        private void DownloadUserAvatar()
        {
            // The previous refresh's subscription is unsubscribed before a new load starts.
            if (avatarImageSubscription != null)
            {
                avatarImageSubscription.Unsubscribe();
            }

            var pictureUrl = LobbyNet.instance.CurrentProfile.VkProfilePictureUrl;
            if (!String.IsNullOrEmpty(pictureUrl))
            {
                // The callback assigns the texture and only then shows the image.
                avatarImageSubscription = ResourceManager.LoadTexture(pictureUrl, ResourceLoader.Flags.None,
                                                                      callback: (url, loadedTexture) => {
                                                                         avatarImage.texture = loadedTexture;
                                                                         avatarImage.enabled = true;
                                                                     });
            }
            else
            {
                // An empty URL leaves the avatar image as it was.
                ClientMonitor.logger.Warning(Common.Debug.LogTag.Debug, "Avatar image URL IsNullOrEmpty");
            }
        }

        private void SetLeagueImage(ulong league)
        {
            // The sprite is cleared first, so an unknown league leaves the badge blank instead of
            // showing the previous league.
            if (leagueImage.sprite != null)
            {
                leagueImage.sprite = null;                
            }

            // The path is the prefix plus the decimal league, so league 3 loads "…/League_03" and
            // league 12 loads "…/League_012". Resources.Load returns null when no asset matches.
            Sprite leagueSprite = UnityEngine.Resources.Load<Sprite>(LEAGUE_SPRITES_PATH + league.ToString());
            if (leagueSprite == null)
            {
                ClientMonitor.logger.Warning(Common.Debug.LogTag.Debug, $"There isn't sprite for league {league} in resources!");
                return;
            }

            leagueImage.sprite = UnityEngine.Resources.Load<Sprite>(LEAGUE_SPRITES_PATH + league.ToString());
        }
    }
}
