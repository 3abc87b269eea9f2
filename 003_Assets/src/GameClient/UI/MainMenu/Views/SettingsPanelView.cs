/*
 * Connects the settings window's toggles, sliders and buttons to UserSettingsManager and
 * PlayerPreferences, and plays open and close clips on the legacy Animation component. Awake finds
 * the controls, including the options button under MainMenuApplication. Start then loads the
 * stored values before attaching listeners, so loading fires no setter. The fullscreen toggle
 * syncs both ways: user changes go to UserSettingsManager.Fullscreen, and the manager's change
 * event updates the toggle without writing it back. Exit asks for confirmation through the shared
 * messages panel.
 */
using Common.Debug;
using UnityEngine;
using UnityEngine.UI;
using GameClient.Managers;
using GameClient.Storage;

namespace GameClient.UI.MainMenu.Views
{
	public sealed class SettingsPanelView : MonoBehaviour
	{
		private Toggle fullscreenToggle;
		private Toggle musicMuteToggle;
		private Toggle soundsMuteToggle;
		private Text fullscreenLabel;
		private Slider musicVolumeSlider;
		private Slider soundsVolumeSlider;
		private Button exitButton;
		private Animation anim;
		private Button settingsButton;
		private Button closeButton;

        /// <summary>
        /// Setting isOn fires every onValueChanged listener, including SetFullscreenSettings, so
        /// after Start this also writes to UserSettingsManager.
        /// </summary>
        public void SetFullscreen(bool isOn)
        {
            fullscreenToggle.isOn = isOn;
        }

        private void Open()
        {
            // QueueMode.PlayNow starts the clip at once instead of waiting for the current clip to
            // end.
            anim.PlayQueued("SettingsOpen", QueueMode.PlayNow);
        }

        private void Close()
		{
            anim.PlayQueued("SettingsClose", QueueMode.PlayNow);
		}

        private void Init()
        {           
            // The fullscreen and volume values come from PlayerPreferences, while the mute flags
            // come from UserSettingsManager.
            fullscreenToggle.isOn = PlayerPreferences.SettingsFullscreen;
            
            musicMuteToggle.isOn = UserSettingsManager.Instance.MusicVolumeMute;
            soundsMuteToggle.isOn = UserSettingsManager.Instance.SoundsVolumeMute;
            musicVolumeSlider.value = PlayerPreferences.SettingsMusicVolume;
            soundsVolumeSlider.value = PlayerPreferences.SettingsSoundsVolume;
            
            fullscreenLabel.text = fullscreenToggle.isOn ? LocalizationManager.instance.GetLocalizedValue("MinimizeWindow") : LocalizationManager.instance.GetLocalizedValue("ExpandWindow");
      
            // This subscription is removed in OnDestroy.
            UserSettingsManager.Instance.OnFullscreenSettingsChanged += UpdateFullscreenToggle;

            // The background alpha is set by hand here, because the listeners that normally set it
            // are not attached yet.
            SetToggleBg(fullscreenToggle);
            SetToggleBg(musicMuteToggle);
            SetToggleBg(soundsMuteToggle);

            // Hides the whole fullscreen row, the toggle's parent. The toggle still tracks the
            // manager's changes.
            fullscreenToggle.transform.parent.gameObject.SetActive(false);
        }

        private void Awake()
		{
            BindGameObjects();
		}

        private void Start()
        {
            Init();
            BindInteractiveElements();
        }

		private void BindGameObjects()
        {	
            fullscreenToggle = transform.FindChildComponent<Toggle>("Window*/Fullscreen*/FullscreenToggle*");
            musicMuteToggle = transform.FindChildComponent<Toggle>("Window*/MusicVolume*/MuteToggle*");
            soundsMuteToggle = transform.FindChildComponent<Toggle>("Window*/SoundsVolume*/MuteToggle*");
			fullscreenLabel = transform.FindChildComponent<Text>("Window*/Fullscreen*/FullscreenSettingsText*");
			musicVolumeSlider = transform.FindChildComponent<Slider>("Window*/MusicVolume*/VolumeSlider*");
			soundsVolumeSlider = transform.FindChildComponent<Slider>("Window*/SoundsVolume*/VolumeSlider*");
			exitButton = transform.FindChildComponent<Button>("Window*/Exit*/ExitButton*");
			// FindObjectOfType searches the whole scene, because the options button lives outside
			// this panel.
			settingsButton = FindObjectOfType<MainMenuApplication>().transform.FindChildComponent<Button>("TopPanelBg*/OptionsButton*");
			closeButton = GetComponent<Button>();

			anim = GetComponent<Animation>();
        }

		private void BindInteractiveElements()
        {
            // The visual listener is added before SetFullscreenSettings, so the label and alpha
            // update before the setting is written. The graphic is hidden (alpha 0) when the
            // toggle is on.
            fullscreenToggle.onValueChanged.AddListener((isOn) =>
            {
                var graphic = fullscreenToggle.targetGraphic;
                var alpha = 1f;
                var text = LocalizationManager.instance.GetLocalizedValue("ExpandWindow");
                if (isOn)
                {
                    alpha = 0f;
                    text = LocalizationManager.instance.GetLocalizedValue("MinimizeWindow");
                }   
                graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, alpha);     
                fullscreenLabel.text = text;               
            });	
            fullscreenToggle.onValueChanged.AddListener(SetFullscreenSettings);

			musicMuteToggle.onValueChanged.AddListener((isOn) =>
            {   
                var graphic = musicMuteToggle.targetGraphic;
                UserSettingsManager.Instance.MusicVolumeMute = isOn;
                graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, isOn ? 0f : 1f);              
            });
          
            soundsMuteToggle.onValueChanged.AddListener((isOn) =>
            {   
                var graphic = soundsMuteToggle.targetGraphic;
                UserSettingsManager.Instance.SoundsVolumeMute = isOn;
                graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, isOn ? 0f : 1f);              
            });

            musicVolumeSlider.onValueChanged.AddListener((value) =>
            {
               UserSettingsManager.Instance.SetMusicVolume(value);
            });
            
            soundsVolumeSlider.onValueChanged.AddListener((value) =>
            {
               UserSettingsManager.Instance.SetSoundsVolume(value);
            });
            
            settingsButton.onClick.AddListener(Open);
            closeButton.onClick.AddListener(Close);
			exitButton.onClick.AddListener(ShowQuitQuestion);
		}
        
        private void SetFullscreenSettings(bool isOn)
        {
            UserSettingsManager.Instance.Fullscreen = isOn; 
        }

		private void UpdateFullscreenToggle(bool isFullscreen)
		{
			// SetFullscreenSettings is detached while isOn changes, so a value coming from the
			// manager is not written back to it. The visual listener still runs, so the label and
			// alpha follow the change.
			fullscreenToggle.onValueChanged.RemoveListener(SetFullscreenSettings);
            fullscreenToggle.isOn = isFullscreen;
            fullscreenToggle.onValueChanged.AddListener(SetFullscreenSettings);
            ClientMonitor.logger.Log(LogTag.Notification, "Update fullscreen toggle");
        }

        private void ShowQuitQuestion()
        {
			var messagesPanelView = MainMenuApplication.Instance.View.MessagesPanelView;
            
            // Yes calls Application.Quit, which has no effect in the Unity editor. Back only hides
            // the message.
            messagesPanelView.ShowMessage(
              LocalizationManager.instance.GetLocalizedValue("ApplicationQuitQuestionHeader"),
              LocalizationManager.instance.GetLocalizedValue("ApplicationQuitQuestionText"),
              new MessagesPanelView.ButtonParams
			  {
                  text = LocalizationManager.instance.GetLocalizedValue("Yes"),
				  action = Application.Quit
              },
              new MessagesPanelView.ButtonParams
			  {
                  text = LocalizationManager.instance.GetLocalizedValue("Back"),
				  action = messagesPanelView.HideMessage
              }
			);
        }

        private void OnDestroy()
        {
            // Without this, the manager's event would keep a reference to the destroyed view and
            // keep calling it.
            UserSettingsManager.Instance.OnFullscreenSettingsChanged -= UpdateFullscreenToggle;
        }

        private void SetToggleBg(Toggle toggle)
        {
            var graphic = toggle.targetGraphic;
            // Uses the same rule as the listeners: alpha 0 when the toggle is on and 1 when it is
            // off.
            graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, toggle.isOn ? 0f : 1f);  
        }
    }
}
