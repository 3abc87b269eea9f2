/*
 * Keeps the player's gameplay and settings choices in static fields and mirrors them into Unity's
 * PlayerPrefs under fixed string keys. Each public property returns its cached field. On set, it
 * updates the field and writes PlayerPrefs only when the new value differs from the cached one.
 * Prepare must run before the properties are read, because until then every field holds its
 * compiled-in default rather than the stored value. Prepare resets every field to its default,
 * then loads each stored key, or writes the default for any key that is missing. Nothing here
 * applies the values to audio, screen or input, and booleans are stored as the ints 1 and 0
 * through a pair of private helpers.
 */
using UnityEngine;
using Common.Game;

namespace GameClient.Storage
{
    public static class PlayerPreferences
    {
        /// <summary>
        /// Storage names in PlayerPrefs. If one of these strings changes, Prepare finds no key for
        /// that setting, writes the default, and no longer reads the player's earlier choice.
        /// </summary>
        private const string PLAYERPREFS_VERSION_KEY = "playerPrefsVersion";
        private const string PLAYERPREFS_AUTOAIM_KEY = "autoAim";
        private const string PLAYERPREFS_AUTOSHOOT_KEY = "autoShoot";
        private const string PLAYERPREFS_SETTINGS_FULLSCREEN_KEY = "settingsFullscreenAtStart";
        private const string PLAYERPREFS_SETTINGS_MUTE_GENERAL_KEY = "settingsMute";
        private const string PLAYERPREFS_SETTINGS_MUTE_MUSIC_KEY = "settingsMuteMusic";
        private const string PLAYERPREFS_SETTINGS_MUTE_SOUNDS_KEY = "settingsMuteSounds";
        private const string PLAYERPREFS_SETTINGS_GENERAL_VOLUME_KEY = "settingsVolume";
        private const string PLAYERPREFS_SETTINGS_MUSIC_VOLUME_KEY = "settingsMusicVolume";
        private const string PLAYERPREFS_SETTINGS_SOUNDS_VOLUME_KEY = "settingsSoundsVolume";
        private const string PLAYERPREFS_SETTINGS_GRAPHICS_KEY = "settingsGraphicsLevel";
        private const string PLAYERPREFS_SETTINGS_RESOLUTION_KEY = "settingsResolution";
        private const string PLAYERPREFS_SETTINGS_SENS_X_KEY = "settingsMouseSensX";
        private const string PLAYERPREFS_SETTINGS_SENS_Y_KEY = "settingsMouseSensY";
        private const string PLAYERPREFS_SETTINGS_MOUSE_INVERT_KEY = "settingsMouseInvert";
        private const string PLAYERPREFS_SETTINGS_VSYNC_KEY = "settingsVSync";

        /// <summary>
        /// Each default is used twice: as the initial field value before Prepare runs, and as the
        /// value Prepare writes for a key that does not exist yet.
        /// </summary>
        private const bool PLAYERPREFS_AUTOAIM_DEFAULT = false;
        private const bool PLAYERPREFS_AUTOSHOOT_DEFAULT = false;
        private const bool PLAYERPREFS_SETTINGS_FULLSCREEN_DEFAULT = false;
        private const bool PLAYERPREFS_SETTINGS_MUTE_GENERAL_DEFAULT = false;
        private const bool PLAYERPREFS_SETTINGS_MUTE_MUSIC_DEFAULT = false;
        private const bool PLAYERPREFS_SETTINGS_MUTE_SOUNDS_DEFAULT = false;
        private const float PLAYERPREFS_SETTINGS_GENERAL_VOLUME_DEFAULT = 1f;
        private const float PLAYERPREFS_SETTINGS_MUSIC_VOLUME_DEFAULT = 0.5f;
        private const float PLAYERPREFS_SETTINGS_SOUNDS_VOLUME_DEFAULT = 0.5f;
        private const int PLAYERPREFS_SETTINGS_GRAPHICS_DEFAULT = 2;
        private const float PLAYERPREFS_SETTINGS_RESOLUTION_DEFAULT = 1f;
        private const float PLAYERPREFS_SETTINGS_SENS_X_DEFAULT = 1.5f;
        private const float PLAYERPREFS_SETTINGS_SENS_Y_DEFAULT = 1.5f;
        private const bool PLAYERPREFS_SETTINGS_MOUSE_INVERT_DEFAULT = false;
        private const bool PLAYERPREFS_SETTINGS_VSYNC_DEFAULT = false;

        #region Behavior
        /// <summary>
        /// Cached value behind AutoAim. The getter never touches PlayerPrefs, so it only reflects
        /// storage after Prepare has loaded it.
        /// </summary>
        private static bool autoAimVal = PLAYERPREFS_AUTOAIM_DEFAULT;
        public static bool AutoAim
        {
            get { return autoAimVal; }
            // Every property below follows this write-on-change pattern: assigning the value
            // already cached skips the PlayerPrefs write. Before Prepare, assigning a value equal
            // to the default therefore writes nothing, even if storage holds something else.
            set
            {
                if (value != autoAimVal)
                {
                    autoAimVal = value;
                    SetBoolKey(PLAYERPREFS_AUTOAIM_KEY, value);
                }
            }
        }

        private static bool autoShootVal = PLAYERPREFS_AUTOSHOOT_DEFAULT;
        public static bool AutoShoot
        {
            get { return autoShootVal; }
            set
            {
                if (value != autoShootVal)
                {
                    autoShootVal = value;
                    SetBoolKey(PLAYERPREFS_AUTOSHOOT_KEY, value);
                }
            }
        }
        #endregion

        #region Settings
        #region Screen
        /// <summary>
        /// The value is stored only; nothing in this class switches the screen mode.
        /// </summary>
        private static bool settingsFullscreenVal = PLAYERPREFS_SETTINGS_FULLSCREEN_DEFAULT;
        public static bool SettingsFullscreen
        {
            get { return settingsFullscreenVal; }
            set
            {
                if (value != settingsFullscreenVal)
                {
                    settingsFullscreenVal = value;
                    SetBoolKey(PLAYERPREFS_SETTINGS_FULLSCREEN_KEY, settingsFullscreenVal);
                }
            }
        }
        #endregion

        #region Volume
        private static bool settingsMuteGeneralVolumeVal = PLAYERPREFS_SETTINGS_MUTE_GENERAL_DEFAULT;
        public static bool SettingsMuteGeneralVolume
        {
            get { return settingsMuteGeneralVolumeVal; }
            set
            {
                if (value != settingsMuteGeneralVolumeVal)
                {
                    settingsMuteGeneralVolumeVal = value;
                    SetBoolKey(PLAYERPREFS_SETTINGS_MUTE_GENERAL_KEY, settingsMuteGeneralVolumeVal);
                }
            }
        }

        private static bool settingsMuteMusicVolumeVal = PLAYERPREFS_SETTINGS_MUTE_MUSIC_DEFAULT;
        public static bool SettingsMuteMusicVolume
        {
            get { return settingsMuteMusicVolumeVal; }
            set
            {
                if (value != settingsMuteMusicVolumeVal)
                {
                    settingsMuteMusicVolumeVal = value;
                    SetBoolKey(PLAYERPREFS_SETTINGS_MUTE_MUSIC_KEY, settingsMuteMusicVolumeVal);
                }
            }
        }

        private static bool settingsMuteSoundsVolumeVal = PLAYERPREFS_SETTINGS_MUTE_SOUNDS_DEFAULT;
        public static bool SettingsMuteSoundsVolume
        {
            get { return settingsMuteSoundsVolumeVal; }
            set
            {
                if (value != settingsMuteSoundsVolumeVal)
                {
                    settingsMuteSoundsVolumeVal = value;
                    SetBoolKey(PLAYERPREFS_SETTINGS_MUTE_SOUNDS_KEY, settingsMuteSoundsVolumeVal);
                }
            }
        }

        /// <summary>
        /// Volumes are plain floats with no clamping here, so any assigned value, including one
        /// outside 0 to 1, is cached and stored as is.
        /// </summary>
        private static float settingsGeneralVolumeVal = PLAYERPREFS_SETTINGS_GENERAL_VOLUME_DEFAULT;
        public static float SettingsGeneralVolume
        {
            get { return settingsGeneralVolumeVal; }
            set
            {
                // Exact float comparison: any change, however small, is written, and an identical
                // value is not.
                if (value != settingsGeneralVolumeVal)
                {
                    settingsGeneralVolumeVal = value;
                    PlayerPrefs.SetFloat(PLAYERPREFS_SETTINGS_GENERAL_VOLUME_KEY, settingsGeneralVolumeVal);
                }
            }
        }

        private static float settingsMusicVolumeVal = PLAYERPREFS_SETTINGS_MUSIC_VOLUME_DEFAULT;
        public static float SettingsMusicVolume
        {
            get { return settingsMusicVolumeVal; }
            set
            {
                if (value != settingsMusicVolumeVal)
                {
                    settingsMusicVolumeVal = value;
                    PlayerPrefs.SetFloat(PLAYERPREFS_SETTINGS_MUSIC_VOLUME_KEY, settingsMusicVolumeVal);
                }
            }
        }

        private static float settingsSoundsVolumeVal = PLAYERPREFS_SETTINGS_SOUNDS_VOLUME_DEFAULT;
        public static float SettingsSoundsVolume
        {
            get { return settingsSoundsVolumeVal; }
            set
            {
                if (value != settingsSoundsVolumeVal)
                {
                    settingsSoundsVolumeVal = value;
                    PlayerPrefs.SetFloat(PLAYERPREFS_SETTINGS_SOUNDS_VOLUME_KEY, settingsSoundsVolumeVal);
                }
            }
        }
        #endregion

        #region Graphics level
        /// <summary>
        /// The graphics level is an int stored with SetInt. No range is enforced, so any int
        /// assigned is kept and later reloaded by Prepare.
        /// </summary>
        private static int settingsGraphicsVal = PLAYERPREFS_SETTINGS_GRAPHICS_DEFAULT;
        public static int SettingsGraphics
        {
            get { return settingsGraphicsVal; }
            set
            {
                if (value != settingsGraphicsVal)
                {
                    settingsGraphicsVal = value;
                    PlayerPrefs.SetInt(PLAYERPREFS_SETTINGS_GRAPHICS_KEY, settingsGraphicsVal);
                }
            }
        }

        private static float settingsResolutionVal = PLAYERPREFS_SETTINGS_RESOLUTION_DEFAULT;
        public static float SettingsResolution
        {
            get { return settingsResolutionVal; }
            set
            {
                if (value != settingsResolutionVal)
                {
                    settingsResolutionVal = value;
                    PlayerPrefs.SetFloat(PLAYERPREFS_SETTINGS_RESOLUTION_KEY, settingsResolutionVal);
                }
            }
        }
        #endregion

        #region Mouse look behavior
        /// <summary>
        /// Both axes default to 1.5 and use separate keys, so setting X leaves the stored Y
        /// untouched.
        /// </summary>
        private static float settingsSensitivityXVal = PLAYERPREFS_SETTINGS_SENS_X_DEFAULT;
        public static float SettingsSensitivityX
        {
            get { return settingsSensitivityXVal; }
            set
            {
                if (value != settingsSensitivityXVal)
                {
                    settingsSensitivityXVal = value;
                    PlayerPrefs.SetFloat(PLAYERPREFS_SETTINGS_SENS_X_KEY, settingsSensitivityXVal);
                }
            }
        }

        private static float settingsSensitivityYVal = PLAYERPREFS_SETTINGS_SENS_Y_DEFAULT;
        public static float SettingsSensitivityY
        {
            get { return settingsSensitivityYVal; }
            set
            {
                if (value != settingsSensitivityYVal)
                {
                    settingsSensitivityYVal = value;
                    PlayerPrefs.SetFloat(PLAYERPREFS_SETTINGS_SENS_Y_KEY, settingsSensitivityYVal);
                }
            }
        }

        private static bool settingsMouseInvertVal = PLAYERPREFS_SETTINGS_MOUSE_INVERT_DEFAULT;
        public static bool SettingsMouseInvert
        {
            get { return settingsMouseInvertVal; }
            set
            {
                if (value != settingsMouseInvertVal)
                {
                    settingsMouseInvertVal = value;
                    SetBoolKey(PLAYERPREFS_SETTINGS_MOUSE_INVERT_KEY, settingsMouseInvertVal);
                }
            }
        }
        #endregion

        private static bool settingsVSyncVal = PLAYERPREFS_SETTINGS_VSYNC_DEFAULT;
        public static bool SettingsVSync
        {
            get { return settingsVSyncVal; }
            set
            {
                if (value != settingsVSyncVal)
                {
                    settingsVSyncVal = value;
                    SetBoolKey(PLAYERPREFS_SETTINGS_VSYNC_KEY, settingsVSyncVal);
                }
            }
        }
        #endregion

        #region General methods
        /// <summary>
        /// Only a stored 1 reads as true; 0, or any other int such as 2, reads as false. Prepare
        /// calls this only after HasKey has found the key.
        /// </summary>
        private static bool GetBoolKey(string key)
        {
            return PlayerPrefs.GetInt(key) == 1;
        }

        /// <summary>
        /// Encodes true as 1 and false as 0, matching the single value GetBoolKey accepts as true.
        /// </summary>
        private static void SetBoolKey(string key, bool val)
        {
            PlayerPrefs.SetInt(key, (val ? 1 : 0));
        }
        #endregion

        #region General methods
        /// <summary>
        /// Loads the stored preferences into the cache, or seeds storage with defaults for keys not
        /// yet present, then turns on AutoShoot and AutoAim. Resetting every field first means a
        /// field whose key is missing ends up equal to the default written for it, not to some
        /// earlier assignment. Every setter writes as soon as it changes a field, so calling this
        /// again reloads the same values.
        /// </summary>
        public static void Prepare()
        {
            // Set default values
            autoAimVal = PLAYERPREFS_AUTOAIM_DEFAULT;
            autoShootVal = PLAYERPREFS_AUTOSHOOT_DEFAULT;

            settingsFullscreenVal = PLAYERPREFS_SETTINGS_FULLSCREEN_DEFAULT;
            settingsMuteGeneralVolumeVal = PLAYERPREFS_SETTINGS_MUTE_GENERAL_DEFAULT;
            settingsMuteMusicVolumeVal = PLAYERPREFS_SETTINGS_MUTE_MUSIC_DEFAULT;
            settingsMuteSoundsVolumeVal = PLAYERPREFS_SETTINGS_MUTE_SOUNDS_DEFAULT;
            settingsGeneralVolumeVal = PLAYERPREFS_SETTINGS_GENERAL_VOLUME_DEFAULT;
            settingsMusicVolumeVal = PLAYERPREFS_SETTINGS_MUSIC_VOLUME_DEFAULT;
            settingsSoundsVolumeVal = PLAYERPREFS_SETTINGS_SOUNDS_VOLUME_DEFAULT;
            settingsGraphicsVal = PLAYERPREFS_SETTINGS_GRAPHICS_DEFAULT;
            settingsResolutionVal = PLAYERPREFS_SETTINGS_RESOLUTION_DEFAULT;
            settingsSensitivityXVal = PLAYERPREFS_SETTINGS_SENS_X_DEFAULT;
            settingsSensitivityYVal = PLAYERPREFS_SETTINGS_SENS_Y_DEFAULT;
            settingsMouseInvertVal = PLAYERPREFS_SETTINGS_MOUSE_INVERT_DEFAULT;
            settingsVSyncVal = PLAYERPREFS_SETTINGS_VSYNC_DEFAULT;

            // For each key: if it is missing, write the default so the key exists from now on; if
            // it is present, load it into the field. In the missing case the field already holds
            // that default, so cache and storage agree either way.
            if (!PlayerPrefs.HasKey(PLAYERPREFS_AUTOAIM_KEY))
            {
                SetBoolKey(PLAYERPREFS_AUTOAIM_KEY, PLAYERPREFS_AUTOAIM_DEFAULT);
            }
            else
            {
                autoAimVal = GetBoolKey(PLAYERPREFS_AUTOAIM_KEY);
            }

            if (!PlayerPrefs.HasKey(PLAYERPREFS_AUTOSHOOT_KEY))
            {
                SetBoolKey(PLAYERPREFS_AUTOSHOOT_KEY, PLAYERPREFS_AUTOSHOOT_DEFAULT);
            }
            else
            {
                autoShootVal = GetBoolKey(PLAYERPREFS_AUTOSHOOT_KEY);
            }

            if (!PlayerPrefs.HasKey(PLAYERPREFS_SETTINGS_FULLSCREEN_KEY))
            {
                SetBoolKey(PLAYERPREFS_SETTINGS_FULLSCREEN_KEY, PLAYERPREFS_SETTINGS_FULLSCREEN_DEFAULT);
            }
            else
            {
                settingsFullscreenVal = GetBoolKey(PLAYERPREFS_SETTINGS_FULLSCREEN_KEY);
            }

            // The mute flags are handled in the order music, sounds, general. Each key is
            // independent, so the order has no effect on the result.
            if (!PlayerPrefs.HasKey(PLAYERPREFS_SETTINGS_MUTE_MUSIC_KEY))
            {
                SetBoolKey(PLAYERPREFS_SETTINGS_MUTE_MUSIC_KEY, PLAYERPREFS_SETTINGS_MUTE_MUSIC_DEFAULT);
            }
            else
            {
                settingsMuteMusicVolumeVal = GetBoolKey(PLAYERPREFS_SETTINGS_MUTE_MUSIC_KEY);
            }

            if (!PlayerPrefs.HasKey(PLAYERPREFS_SETTINGS_MUTE_SOUNDS_KEY))
            {
                SetBoolKey(PLAYERPREFS_SETTINGS_MUTE_SOUNDS_KEY, PLAYERPREFS_SETTINGS_MUTE_SOUNDS_DEFAULT);
            }
            else
            {
                settingsMuteSoundsVolumeVal = GetBoolKey(PLAYERPREFS_SETTINGS_MUTE_SOUNDS_KEY);
            }

            if (!PlayerPrefs.HasKey(PLAYERPREFS_SETTINGS_MUTE_GENERAL_KEY))
            {
                SetBoolKey(PLAYERPREFS_SETTINGS_MUTE_GENERAL_KEY, PLAYERPREFS_SETTINGS_MUTE_GENERAL_DEFAULT);
            }
            else
            {
                settingsMuteGeneralVolumeVal = GetBoolKey(PLAYERPREFS_SETTINGS_MUTE_GENERAL_KEY);
            }

            // Stored floats are loaded without validation, so a volume saved outside 0 to 1 comes
            // back unchanged.
            if (!PlayerPrefs.HasKey(PLAYERPREFS_SETTINGS_GENERAL_VOLUME_KEY))
            {
                PlayerPrefs.SetFloat(PLAYERPREFS_SETTINGS_GENERAL_VOLUME_KEY, PLAYERPREFS_SETTINGS_GENERAL_VOLUME_DEFAULT);
            }
            else
            {
                settingsGeneralVolumeVal = PlayerPrefs.GetFloat(PLAYERPREFS_SETTINGS_GENERAL_VOLUME_KEY);
            }

            if (!PlayerPrefs.HasKey(PLAYERPREFS_SETTINGS_MUSIC_VOLUME_KEY))
            {
                PlayerPrefs.SetFloat(PLAYERPREFS_SETTINGS_MUSIC_VOLUME_KEY, PLAYERPREFS_SETTINGS_MUSIC_VOLUME_DEFAULT);
            }
            else
            {
                settingsMusicVolumeVal = PlayerPrefs.GetFloat(PLAYERPREFS_SETTINGS_MUSIC_VOLUME_KEY);
            }

            if (!PlayerPrefs.HasKey(PLAYERPREFS_SETTINGS_SOUNDS_VOLUME_KEY))
            {
                PlayerPrefs.SetFloat(PLAYERPREFS_SETTINGS_SOUNDS_VOLUME_KEY, PLAYERPREFS_SETTINGS_SOUNDS_VOLUME_DEFAULT);
            }
            else
            {
                settingsSoundsVolumeVal = PlayerPrefs.GetFloat(PLAYERPREFS_SETTINGS_SOUNDS_VOLUME_KEY);
            }

            if (!PlayerPrefs.HasKey(PLAYERPREFS_SETTINGS_GRAPHICS_KEY))
            {
                PlayerPrefs.SetInt(PLAYERPREFS_SETTINGS_GRAPHICS_KEY, PLAYERPREFS_SETTINGS_GRAPHICS_DEFAULT);
            }
            else
            {
                // Read with GetInt, matching both the SetInt in the setter and the default write
                // just above.
                settingsGraphicsVal = PlayerPrefs.GetInt(PLAYERPREFS_SETTINGS_GRAPHICS_KEY);
            }

            if (!PlayerPrefs.HasKey(PLAYERPREFS_SETTINGS_RESOLUTION_KEY))
            {
                PlayerPrefs.SetFloat(PLAYERPREFS_SETTINGS_RESOLUTION_KEY, PLAYERPREFS_SETTINGS_RESOLUTION_DEFAULT);
            }
            else
            {
                settingsResolutionVal = PlayerPrefs.GetFloat(PLAYERPREFS_SETTINGS_RESOLUTION_KEY);
            }

            if (!PlayerPrefs.HasKey(PLAYERPREFS_SETTINGS_SENS_X_KEY))
            {
                PlayerPrefs.SetFloat(PLAYERPREFS_SETTINGS_SENS_X_KEY, PLAYERPREFS_SETTINGS_SENS_X_DEFAULT);
            }
            else
            {
                settingsSensitivityXVal = PlayerPrefs.GetFloat(PLAYERPREFS_SETTINGS_SENS_X_KEY);
            }

            if (!PlayerPrefs.HasKey(PLAYERPREFS_SETTINGS_SENS_Y_KEY))
            {
                PlayerPrefs.SetFloat(PLAYERPREFS_SETTINGS_SENS_Y_KEY, PLAYERPREFS_SETTINGS_SENS_Y_DEFAULT);
            }
            else
            {
                settingsSensitivityYVal = PlayerPrefs.GetFloat(PLAYERPREFS_SETTINGS_SENS_Y_KEY);
            }

            if (!PlayerPrefs.HasKey(PLAYERPREFS_SETTINGS_MOUSE_INVERT_KEY))
            {
                SetBoolKey(PLAYERPREFS_SETTINGS_MOUSE_INVERT_KEY, PLAYERPREFS_SETTINGS_MOUSE_INVERT_DEFAULT);
            }
            else
            {
                settingsMouseInvertVal = GetBoolKey(PLAYERPREFS_SETTINGS_MOUSE_INVERT_KEY);
            }

            if (!PlayerPrefs.HasKey(PLAYERPREFS_SETTINGS_VSYNC_KEY))
            {
                SetBoolKey(PLAYERPREFS_SETTINGS_VSYNC_KEY, PLAYERPREFS_SETTINGS_VSYNC_DEFAULT);
            }
            else
            {
                settingsVSyncVal = GetBoolKey(PLAYERPREFS_SETTINGS_VSYNC_KEY);
            }

            // These go through the setters after loading, so both flags end up true whatever was
            // stored. For example, a stored autoShoot of 0 loads as false, the setter then sees a
            // change and writes 1. If both were already true, the setters write nothing.
            AutoShoot = true;
            AutoAim = true;
        }
        #endregion
    }
}
