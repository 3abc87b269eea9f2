/*
 * Drives one toggle in the level-selection list. It adds or removes its level name in a target
 * list shared with the other slots and updates the toggle visuals. If matchmaking is already
 * searching, it asks LobbyNet to re-queue. When the answer arrives, it loads the confirmed scene
 * only if searching is still on. Init must run after Awake, which finds the child components, and
 * before any toggle change.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using GameClient.Audio;
using GameClient.Network;
using GameClient.Managers;

namespace GameClient.UI.MainMenu
{
    public class LevelSLot : MonoBehaviour
    {
        private Toggle toggle;
        private string levelName;
        private Image checkMark;
        private Image toggleBgNormal;

        private List<string> searchTargetList = new List<string>();
        private Action onError;

        public void Awake()
        {
            toggle = transform.FindChildComponent<Toggle>("Toggle");
            checkMark = transform.FindChildComponent<Image>("Toggle/Check");
            toggleBgNormal = transform.FindChildComponent<Image>("Toggle/BackNotSelected");
        }

        /// <summary>
        /// The list is kept by reference, so every slot given the same list edits one shared
        /// selection.
        /// </summary>
        public void Init(string levelTitle, Action onLoadingError, ref List<string> searchTargetList)
        {
            levelName = levelTitle;
            this.searchTargetList = searchTargetList;            

            toggle.onValueChanged.AddListener(OnSelect);
            onError = onLoadingError;
        }

        /// <summary>
        /// Setting isOn raises onValueChanged when the value changes, which runs OnSelect and may
        /// edit the list. The visuals are also set here directly.
        /// </summary>
        public void Select()
        {
            toggle.isOn = true;
            checkMark.enabled = true;
            toggleBgNormal.enabled = false;
        }

        public void OnSelect(bool isOn)
        {
            // Records whether the list really changed, so a re-queue happens only for an actual
            // add or remove, not for a name already present.
            var isChanged = false;

            if (isOn)
            {
                if (!searchTargetList.Contains(levelName))
                {
                    searchTargetList.Add(levelName);
                    isChanged = true;
                }

                AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
            }
            else if (searchTargetList.Contains(levelName))
            {
                if (!searchTargetList.Remove(levelName))
                {
                    ClientMonitor.logger.Warning(Common.Debug.LogTag.Game, string.Format("the item {0} isn't found in target list", levelName));
                }
                else
                {
                    isChanged = true;
                }
            }

            checkMark.enabled = isOn;
            toggleBgNormal.enabled = !isOn;

            var targetList = MainMenuApplication.Instance.Model.SelectLevelPanelModel;

            // Re-queuing needs an ongoing search and a non-empty first entry. For example,
            // deselecting the only selected level empties the list and just writes a trace.
            if (targetList.isSearching && searchTargetList.Count != 0 && !string.IsNullOrEmpty(searchTargetList[0]))
            {
                if (isChanged)
                {
                    print("Request reinit for map " + searchTargetList[0]);

                    //запрос на обновление очереди 
                    LobbyNet.instance.Play("", (string confirmedScene) =>
                    {
                        // Searching is checked again in the callback because it may have stopped
                        // while the request was pending.
                        if (MainMenuApplication.Instance.Model.SelectLevelPanelModel.isSearching)
                        {
                            SceneManager.LoadScene(confirmedScene, SceneManager.SceneType.Game);
                        }
                    }, onError);
                    return;
                }
            }

            ClientMonitor.logger.Trace(Common.Debug.LogTag.Game, string.Format("searchTargetList.count == 0, or searchTargetList[0] isNullOrEmpty, in LevelSlot.cs", levelName));
        }
    }

}
