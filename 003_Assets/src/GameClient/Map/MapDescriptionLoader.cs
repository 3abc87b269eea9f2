/*
 * Holds the description of the current game map and answers queries about it through static
 * methods. One MapDescriptionLoader is kept as a singleton. When a game scene loads, it requests
 * that scene's description file and stores the parsed MapDescription; any other scene clears it.
 * The static getters map teams 1 and 2 to the description's factions. Until the description has
 * arrived, they return null.
 */
using System;
using Common;
using Common.Debug;
using GameClient.Managers;
using GameClient.Resources;
using UnityEngine;

namespace GameClient.Map
{
    public class MapDescription
    {
        public readonly static Type[] ExtraTypes = new Type[] { typeof(FactionType) };

        public enum FactionType
        {
            Faction1,
            Faction2,
            Faction3
        }

        public FactionType faction1;
        public FactionType faction2;
        public string descriptionText = "";
        public string nameText = "";
    }

    public class MapDescriptionLoader : MonoBehaviour
    {
        private static MapDescriptionLoader instance;

        private Subscription subscription;
        private MapDescription loadedMapDescription;

        public Sprite[] factionSprites;

        private void Awake()
        {
            // A second copy removes only this component, leaving the first instance registered.
            if (instance != null)
            {
                Destroy(this);
                return;
            }

            instance = this;
        }

        private void OnDestroy()
        {
            // Only the registered instance clears the static field, so a destroyed duplicate does
            // not unset it.
            if (instance != this)
            {
                return;
            }

            instance = null;
        }

        private void SceneWasLoaded(SceneManager.SceneType sceneType)
        {
            if (sceneType == SceneManager.SceneType.Game)
            {
                if (subscription != null)
                {
                    subscription.Unsubscribe();
                }

                // Cleared at once so the getters return null until the new file has been parsed.
                loadedMapDescription = null;

                string currentSceneName = SceneManager.CurrentSceneName;
                // Example: a scene named Harbor gives resourceUrl +
                // "scenes/Harbor/Harbor_mapdescription.xml".
                string url = GameConfig.ConfigStorage.resourceUrl + "scenes/" + currentSceneName + "/" + currentSceneName + "_mapdescription.xml";

                subscription = ResourceManager.LoadBytes(url, ResourceLoader.Flags.None, (s, array) =>
                {
                    loadedMapDescription = Utility.DeserializeCustomObject<MapDescription>(array, MapDescription.ExtraTypes);
                }, 0);
            }
            else
            {
                if (subscription != null)
                {
                    subscription.Unsubscribe();
                }

                loadedMapDescription = null;
            }
        }

        public static string GetDescriptionText()
        {
            // The static getters dereference instance, so one must exist. This returns null until
            // the description arrives.
            if (instance.loadedMapDescription != null)
            {
                return instance.loadedMapDescription.descriptionText;
            }
            return null;
        }

        public static Sprite TryGetFactionSpriteByTeam(ulong team)
        {
            if (instance.loadedMapDescription == null)
            {
                return null;
            }

            MapDescription.FactionType faction;

            // Only teams 1 and 2 are mapped; any other value is logged and yields null.
            switch (team)
            {
                case 1:
                    faction = instance.loadedMapDescription.faction1;
                    break;
                case 2:
                    faction = instance.loadedMapDescription.faction2;
                    break;
                default:
                    {
                        string error = "Unknown team faction: " + team;
                        UnityEngine.Debug.LogError(error);
                        ClientMonitor.logger.Error(LogTag.GameClient, error);
                        return null;
                    }
            }

            MapDescription.FactionType[] enumValues = (MapDescription.FactionType[])Enum.GetValues(typeof(MapDescription.FactionType));

            // factionSprites must hold exactly one sprite per FactionType, currently three, in
            // value order.
            if (instance.factionSprites == null || instance.factionSprites.Length != enumValues.Length)
            {
                UnityEngine.Debug.LogError("factionSprites error!");
                ClientMonitor.logger.Error(LogTag.GameClient, "factionSprites error!");
                return null;
            }

            // Enum.GetValues returns members in value order, so Faction2 picks factionSprites[1].
            for (int i = 0; i < enumValues.Length; ++i)
            {
                if (enumValues[i] == faction)
                {
                    return instance.factionSprites[i];
                }
            }

            // Reached only if the deserialized faction is not a declared FactionType value.
            string loadError = "Could not find sprite! Faction: " + faction;
            UnityEngine.Debug.LogError(loadError);
            ClientMonitor.logger.Error(LogTag.GameClient, loadError);
            return null;
        }

        public static string TryGetFactionNameByTeam(ulong team)
        {
            if (instance.loadedMapDescription == null)
            {
                return null;
            }

            MapDescription.FactionType faction;

            switch (team)
            {
                case 1:
                    faction = instance.loadedMapDescription.faction1;
                    break;
                case 2:
                    faction = instance.loadedMapDescription.faction2;
                    break;
                default:
                    {
                        string error = "Unknown team faction: " + team;
                        UnityEngine.Debug.LogError(error);
                        ClientMonitor.logger.Error(LogTag.GameClient, error);
                        return null;
                    }
            }

            // Uses the same team mapping as the sprite lookup, but without the sprite array check.
            MapDescription.FactionType[] enumValues = (MapDescription.FactionType[])Enum.GetValues(typeof(MapDescription.FactionType));

            for (int i = 0; i < enumValues.Length; ++i)
            {
                if (enumValues[i] == faction)
                {
                    // Returns the member name, for example "Faction3".
                    return enumValues[i].ToString();
                }
            }

            string loadError = "Could not find text! Faction: " + faction;
            UnityEngine.Debug.LogError(loadError);
            ClientMonitor.logger.Error(LogTag.GameClient, loadError);
            return null;
        }
    }
}
