/*
 * Holds the client's settings. It has name constants for the config resource, scenes and child
 * objects, and default weapon and clothing names. Its instance fields carry initializers, and
 * GetDefault returns a fresh instance holding those defaults.
 */
using System;
using System.Xml.Serialization;

namespace GameClient.Storage
{
    public class Config
    {
        public const string ConfigResourceName = "Config";
        public const string MainLevelName = "Main";
        public const string MainMenuGuiSceneName = "MainMenu";
        public const string SkinObjectName = "Skin";
        public const string QteCameraDummyObjectName = "cameraRootDummy";
        public const string QteKnifeDummyObjectName = "knifeRootDummy";
        public const string ItemDummyObjectName = "itemDummy";
        public const string WeaponObjectName = "Weapon";
        public const string ItemObjectName = "Item";
        public const string HandsObjectName = "Hands";

        public const string DefaultWeapon = "mp5";
        public const string DefaultBody = "mcset_tribalwarrior_torso";
        public const string DefaultPants = "mcset_tribalwarrior_legs";

        /// <summary>
        /// Holds only the type of this class.
        /// </summary>
        public static readonly Type[] ExtraTypes = new Type[] { typeof(Config) };

        /// <summary>
        /// Lists the default body first and the default pants second.
        /// </summary>
        public static readonly string[] DefaultClothes = new string[] { DefaultBody, DefaultPants };

        /// <summary>
        /// Each call builds a new instance, so callers never share the defaults they change.
        /// </summary>
        public static Config GetDefault()
        {
            return new Config();
        }

        /// <summary>
        /// The field initializers are the default values that GetDefault produces.
        /// </summary>
        public int maxDownloadingTryCount = 5;
        public string resourceUrl = "http://localhost:8080/content_android/";
        public string lobbyAddress = "127.0.0.1";
        /// <summary>
        /// The full name is needed, because an unqualified Config inside this class would resolve
        /// to this class itself.
        /// </summary>
        public int lobbyPort = Common.Lobby.Config.UserPort;
        public string autoserverProxy = "localhost";
        public string mainMenuSceneName = "main_menu";
        public string tranquility = "";
        public string unityAdsGameId = "YOUR_UNITY_ADS_GAME_ID";
    }
}
