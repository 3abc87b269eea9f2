/*
 * Applies and saves the player's settings: audio mixer volumes and mutes, fullscreen, VSync,
 * graphics quality, resolution scale and mouse sensitivity. Each setter changes the engine or
 * mixer and writes the value to PlayerPreferences. Start gets the three mixers and then replays
 * the saved audio settings, so volume calls made before Start would reach unset mixers. Update
 * polls the screen mode and reports changes through OnFullscreenSettingsChanged.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;
using GameClient.Storage;
using GameClient.Audio;

namespace GameClient.Managers
{
    /// <summary>
    /// Класс, отвечающий за действия, связанные с установкой настроек игрока.
    /// </summary>
    public sealed class UserSettingsManager : MonoBehaviour
    {

        /// <summary>
        /// Максимально возможный уровень понижения громкости.
        /// </summary>
        private const float MAX_VOLUME_REDUCE = -80f;


        /// <summary>
        /// Set by the first instance that wakes. Any later instance destroys its game object.
        /// </summary>
        public static UserSettingsManager Instance;

        /// <summary>
        /// Write-only. The change also reaches Update's screen-mode poll on a later frame, which
        /// saves the value again and raises the event.
        /// </summary>
        public bool Fullscreen
        {
            set
            {
                if ( value )
                {
                    // Set fullscreen to current resolution for better compability with options
                    // and frameless mode
                    var res = Screen.currentResolution;
                    // Switches to fullscreen at the current screen resolution instead of keeping
                    // the window size.
                    Screen.SetResolution( res.width, Screen.currentResolution.height, true );
                }
                else
                {
                    Screen.fullScreen = false;
                }
                PlayerPreferences.SettingsFullscreen = value;
            }
        }

        public bool GeneralVolumeMute
        {
            get
            {
                return PlayerPreferences.SettingsMuteGeneralVolume;
            }
            set
            {
                // The flag is saved before SetGeneralVolume runs, so that method's mute check
                // already sees false when unmuting and applies the saved level.
                PlayerPreferences.SettingsMuteGeneralVolume = value;
                // Muting sets the mixer to the -80 floor but keeps the saved volume, so unmuting
                // restores the earlier level.
                if ( value )
                    masterMixer.SetFloat( "GeneralVolume", MAX_VOLUME_REDUCE );
                else
                    SetGeneralVolume( PlayerPreferences.SettingsGeneralVolume );
            }
        }

        public bool MusicVolumeMute
        {
            get
            {
                return PlayerPreferences.SettingsMuteMusicVolume;
            }
            set
            {
                PlayerPreferences.SettingsMuteMusicVolume = value;
                // Same as the general mute: the saved music volume stays untouched while the mixer
                // is at -80.
                if ( value )
                    musicMixer.SetFloat( "MusicVolume", MAX_VOLUME_REDUCE );
                else
                    SetMusicVolume( PlayerPreferences.SettingsMusicVolume );
            }
        }

        public bool SoundsVolumeMute
        {
            get
            {
                return PlayerPreferences.SettingsMuteSoundsVolume;
            }
            set
            {
                PlayerPreferences.SettingsMuteSoundsVolume = value;
                // Same as the general mute, applied to the sound effects mixer.
                if ( value )
                    soundsMixer.SetFloat( "SoundsVolume", MAX_VOLUME_REDUCE );
                else
                    SetSoundsVolume( PlayerPreferences.SettingsSoundsVolume );
            }
        }

        public bool MouseInvert
        {
            get
            {
                return PlayerPreferences.SettingsMouseInvert;
            }
            set
            {
                // Only the flag is stored. The sign of InputController.sensitivityY changes on the
                // next SetMouseSensitivityY call.
                PlayerPreferences.SettingsMouseInvert = value;
            }
        }

        public bool VSync
        {
            get
            {
                return PlayerPreferences.SettingsVSync;
            }
            set
            {
                PlayerPreferences.SettingsVSync = value;
                // With VSync on, the frame rate is capped at 60 and synced every vertical blank.
                // With it off, -1 restores the platform default frame rate and 0 turns sync off.
                Application.targetFrameRate = value ? 60 : -1;
                QualitySettings.vSyncCount = value ? 1 : 0;
            }
        }

        /// <summary>
        /// Raised from Update with the new screen mode whenever Screen.fullScreen differs from the
        /// previous frame.
        /// </summary>
        public Action<bool> OnFullscreenSettingsChanged;


        /// <summary>
        /// Starts false, so a game that launches fullscreen raises the change event on its first
        /// Update.
        /// </summary>
        private bool fullscreenOnLastFrame;

        private AudioMixer musicMixer;
        private AudioMixer soundsMixer;
        private AudioMixer masterMixer;

        // Функции для установки параметров пользователя

        /// <summary>
        /// Устанавливает общую громкость и сохраняет в PlayerPreferences.
        /// </summary>
        /// <param name="value">Громкость.</param>
        public void SetGeneralVolume( float value )
        {
            if ( !GeneralVolumeMute )
            {
                // Maps a 0..1 slider to the mixer parameter as -80 + 80·sqrt(value). For example,
                // 0 gives -80, 0.25 gives -40 and 1 gives 0. The square root makes low slider
                // positions louder than a linear map would.
                masterMixer.SetFloat( "GeneralVolume", MAX_VOLUME_REDUCE - (float)Math.Sqrt( value ) * MAX_VOLUME_REDUCE );
            }
            // The value is saved even while muted, so unmuting later uses the newest level.
            PlayerPreferences.SettingsGeneralVolume = value;
        }

        /// <summary>
        /// Устанавливает громкость музыки и сохраняет в PlayerPreferences.
        /// </summary>
        /// <param name="value">Громкость.</param>
        public void SetMusicVolume( float value )
        {
            if ( !MusicVolumeMute )
            {
                // Same square-root mapping as the general volume, applied to the music mixer.
                musicMixer.SetFloat( "MusicVolume", MAX_VOLUME_REDUCE - (float)Math.Sqrt( value ) * MAX_VOLUME_REDUCE );
            }
            PlayerPreferences.SettingsMusicVolume = value;
        }

        /// <summary>
        /// Устанавливает громкость звуков и сохраняет в PlayerPreferences.
        /// </summary>
        /// <param name="value">Громкость.</param>
        public void SetSoundsVolume( float value )
        {
            // Same square-root mapping as the general volume, applied to the sound effects mixer.
            if ( !SoundsVolumeMute )
                soundsMixer.SetFloat( "SoundsVolume", MAX_VOLUME_REDUCE - (float)Math.Sqrt( value ) * MAX_VOLUME_REDUCE );
            PlayerPreferences.SettingsSoundsVolume = value;
        }

        /// <summary>
        /// Устанавливает качество графики и сохраняет в PlayerPreferences.
        /// </summary>
        /// <param name="index">Качество графики(0 - минимальное, 1 - обычное, 2 - высокое, 3 - отличное).</param>
        public void SetGraphicsQualityLevel( int index )
        {
            QualitySettings.SetQualityLevel( index );
            PlayerPreferences.SettingsGraphics = index;
        }

        /// <summary>
        /// Устанавливает множитель разрешения и сохраняет в PlayerPreferences.
        /// </summary>
        /// <param name="value">Множитель разрешения в полноэкранном режиме (чем больше множитель - тем более сглаженная графика).</param>
        public void SetResolution( float value )
        {
            GuiManager.Instance.Resolution = value;
            PlayerPreferences.SettingsResolution = value;
        }

        /// <summary>
        /// Устанавливает чувствительность x мыши и сохраняет в PlayerPreferences.
        /// </summary>
        /// <param name="value">Чувствительность.</param>
        public void SetMouseSensitivityX( float value )
        {
            InputController.sensitivityX = value;
            PlayerPreferences.SettingsSensitivityX = value;
        }

        /// <summary>
        /// Устанавливает чувствительность y мыши и сохраняет в PlayerPreferences.
        /// </summary>
        /// <param name="value">Чувствительность.</param>
        public void SetMouseSensitivityY( float value )
        {
            PlayerPreferences.SettingsSensitivityY = value;

            // Without inversion the sign is flipped. For example, a value of 2 gives -2, or 2 when
            // inverted. The saved preference always keeps the unsigned value.
            if ( MouseInvert )
                InputController.sensitivityY = value;
            else
                InputController.sensitivityY = -value;
        }

        // Вспомогательные функции

        /// <summary>
        /// Инициализация звука из PlayerPreferences.
        /// </summary>
        private void SetLastPreferences()
        {
            // The mute setters run first. For an unmuted channel they apply the saved level. For a
            // muted one they set the -80 floor, and the volume calls below then only re-save the
            // value.
            GeneralVolumeMute = PlayerPreferences.SettingsMuteGeneralVolume;
            MusicVolumeMute = PlayerPreferences.SettingsMuteMusicVolume;
            SoundsVolumeMute = PlayerPreferences.SettingsMuteSoundsVolume;

            SetGeneralVolume( PlayerPreferences.SettingsGeneralVolume );
            SetMusicVolume( PlayerPreferences.SettingsMusicVolume );
            SetSoundsVolume( PlayerPreferences.SettingsSoundsVolume );
        }


        void Awake()
        {
            if ( Instance == null )
                Instance = this;
            else if ( Instance != this )
                Destroy( gameObject );
            // Keeps the manager alive across scene loads.
            DontDestroyOnLoad( gameObject );
        }

        /// <summary>
        /// Инициализация миксеров и получения настроек звука из PlayerPreferences.
        /// </summary>
        void Start()
        {
            // The mixers have to be fetched before SetLastPreferences, because every volume and
            // mute path writes to them.
            musicMixer = MixerGroupManager.GetGroup( MixerGroupManager.Group.Music ).audioMixer;
            soundsMixer = MixerGroupManager.GetGroup( MixerGroupManager.Group.SoundEffects ).audioMixer;
            masterMixer = MixerGroupManager.GetGroup( MixerGroupManager.Group.Master ).audioMixer;

            SetLastPreferences();
        }

        void Update()
        {
            // Notices screen mode changes from any source, including the Fullscreen setter and
            // platform shortcuts. It saves the new mode and notifies listeners once for each
            // change.
            if ( Screen.fullScreen != fullscreenOnLastFrame )
            {
                PlayerPreferences.SettingsFullscreen = Screen.fullScreen;

                if ( OnFullscreenSettingsChanged != null )
                    OnFullscreenSettingsChanged( Screen.fullScreen );

                ClientMonitor.logger.Log( Common.Debug.LogTag.Localization, "Fullscreen settings changed", 0 );
            }

            fullscreenOnLastFrame = Screen.fullScreen;
        }
    }
}
