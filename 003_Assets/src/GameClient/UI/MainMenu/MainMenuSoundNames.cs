/*
 * Maps main menu sound types to audio clip names and registers those clips. LoadSounds builds the
 * mapping and adds each clip to AudioClipStore as a General resource. GetSoundName builds the
 * mapping itself if LoadSounds has not run yet, so lookups work before the clips are registered.
 * The table is static and is rebuilt on every LoadSounds call. GetThemeSoundNames returns the
 * mainThemes array for every scene type.
 */
using System.Collections.Generic;
using GameClient.Audio;
using GameClient.Managers;
using GameClient.Resources;

namespace GameClient.UI.MainMenu
{
    public struct MainMenuSoundNames
    {
        public enum SoundType
        {
            buy,
            craft,
            equip,
            chestOpen,
            windowOpen,
            windowClose,
            buttonClick,
            levelUpgrade,
            windowOpenFinish
        };

        /// <summary>
        /// Static table shared by all callers; null until Init first runs.
        /// </summary>
        private static Dictionary<SoundType, string> soundNames;

        private static string[] mainThemes;

        /// <summary>
        /// Fills a local dictionary and assigns it to soundNames only when complete.
        /// </summary>
        private static void Init()
        {
            Dictionary<SoundType, string> tmpDictionaty = new Dictionary<SoundType, string>();
            tmpDictionaty.Add(SoundType.buy, "buy");
            tmpDictionaty.Add(SoundType.craft, "crafted");
            tmpDictionaty.Add(SoundType.equip, "equip");
            tmpDictionaty.Add(SoundType.chestOpen, "chest_open");
            tmpDictionaty.Add(SoundType.windowOpen, "window_open");
            tmpDictionaty.Add(SoundType.windowClose, "window_close");
            tmpDictionaty.Add(SoundType.buttonClick, "button_click");
            tmpDictionaty.Add(SoundType.windowOpenFinish, "window_open_finish");
            tmpDictionaty.Add(SoundType.levelUpgrade, "level_up");
            soundNames = tmpDictionaty;
        }

        public static void LoadSounds()
        {
            Init();
            foreach (KeyValuePair<SoundType, string> pair in soundNames)
            {
                AudioClipStore.Add(pair.Value, ResourceType.General, 1);
            }
        }

        public static string GetSoundName(SoundType type)
        {
            if (soundNames == null)
                Init();

            string soundName;
            if (soundNames.TryGetValue(type, out soundName))
            {
                return soundName;
            }
            // Fallback for a type that is not in the table, such as an integer cast to SoundType
            // outside the enum: window_open_finish is returned.
            return soundNames[SoundType.windowOpenFinish];
        }

        public static string[] GetThemeSoundNames(SceneManager.SceneType scene)
        {
            switch (scene)
            {
                case SceneManager.SceneType.MainMenu:
                    return mainThemes;

                default:
                    return mainThemes;
            }
        }
    }
}
