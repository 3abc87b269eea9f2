/*
 * Owns the in-game HUD canvas and overlay messages, holds debug display toggles and network
 * simulation values, and sends client session details to analytics. The first instance to wake
 * becomes Instance and hooks its fatal-error overlay to the logger. SceneWasLoaded rebuilds the
 * HUD for game scenes and caches its buttons; Update shows or hides the control pad depending on
 * the local avatar. Dev keys, held with Shift, toggle the Show flags and adjust fake lag, jitter
 * and loss on Common.Game.Net. The string setters store session details one at a time, and SetCPU
 * sends them together, so it must come last.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Debug;
using GameClient.Analytics;
using GameClient.UI.MainMenu;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.Managers
{
    public class GuiManager : MonoBehaviour
    {
        private static string FATAL_ERROR_PREFAB_PATH = "Prefabs/UI/FatalErrorMessage";
        private static string RECONNECT_MESSAGE_PREFAB_PATH = "Prefabs/UI/ReconnectMessage";

        /// <summary>
        /// Holds one entry per canvas that shows a reconnect message; while the stack is non-empty,
        /// no new set is shown.
        /// </summary>
        private Stack<Transform> reconnectMessagesStack = new Stack<Transform>(3);

        private const string HudCanvasResourcePath = "Prefabs/UI/HUD/Canvas";

        [CanBeNull]
        public static GuiManager Instance;

        public float Resolution = 1;

        /// <summary>
        /// Awake sets this true and SetDevCode can turn it off; Update ignores every dev key while
        /// it is false.
        /// </summary>
        public static bool enableDevKeys;

        /// <summary>
        /// These stay "unknown" until the matching setter runs; SetCPU sends whatever they hold at
        /// that moment.
        /// </summary>
        public string infoSocialId = "unknown";
        public string infoBrowserName = "unknown";
        public string infoOS = "unknown";
        public string infoCPU = "unknown";

        /// <summary>
        /// Makes the fatal-error overlay appear once per component.
        /// </summary>
        bool fatalMessageShowed;

        /// <summary>
        /// Debug display toggles flipped by the Shift dev keys in Update, where help and the debug
        /// views switch each other off.
        /// </summary>
        public bool ShowHelp;
        public bool ShowDbgStats;

        public bool ShowDbgLeadTicksStats;

        public bool ShowTestCrosshair;
        public bool ShowSettings;
        public bool ShowAudioInfo;
        public bool UseSSAO;
        public bool UseContrastEnhance;
        public bool UseFXAA;
        public bool UseVignette;
        public bool UseSunShafts;
        public bool UseBloom;

        Transform gameOverlay;

        /// <summary>
        /// Found by name in the HUD prefab in SceneWasLoaded, and cleared on every scene load.
        /// </summary>
        public GameObject knifeButton;
        public GameObject shootButton;
        public GameObject aimButton;
        public GameObject pickupButton;
        public GameObject grenadeButton;

        public GameObject buttonsOverlay;

        private Canvas guiCanvas;

        void Awake()
        {
            if (Instance != null)
                return;

            Instance = this;
            enableDevKeys = true;

            // The fatal-error hook is wired only when the monitor's logger is the concrete
            // Common.Debug.Logger type; with any other logger no overlay appears.
            Common.Debug.Logger logger = ClientMonitor.logger as Common.Debug.Logger;
            if (logger != null)
                logger.OnFatalError += ShowFatalErrorMessage;
        }

        public void SetDevCode(string devcode)
        {
            // Only an exact, case-sensitive match enables dev keys; any other string, including
            // empty, disables them.
            if (devcode == "iddqd")
                enableDevKeys = true;
            else
                enableDevKeys = false;
        }

        public void SetPlayerLoadTime(string time)
        {
            // The time string is parsed as an integer and divided by 1000 with integer division,
            // so "4500" reports 4. A non-numeric string throws FormatException before any event is
            // sent.
            ClientAnalytics.instance.SendEvent(new GameEvent("playerStart").AddParam("loadTime", Convert.ToInt32(time)/1000));
        }

        public void SetSocialId(string id)
        {
            infoSocialId = id;
        }

        public void SetBrowser(string browser)
        {
            infoBrowserName = browser;
        }

        public void SetOS(string os)
        {
            infoOS = os;
        }

        public void SetCPU(string cpu)
        {
            infoCPU = cpu;
            // Browser and OS are read from the fields, so SetBrowser and SetOS must run first or
            // "unknown" is sent.
            ClientAnalytics.instance.SendEvent(new GameEvent("sessionInfo")
                .AddParam("browserName", infoBrowserName)
                .AddParam("OS", infoOS)
                .AddParam("CPU", infoCPU));
        }

        void Update()
        {
            // The mobile control pad is visible only while a non-zero local avatar id is set.
            if (GameMatch.instance != null && buttonsOverlay != null)
                buttonsOverlay.SetActive(GameMatch.instance.localAvatarID != 0);

            if (!enableDevKeys)
                return;

            // Dev keys act only while either Shift key is held.
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                if (Input.GetKeyDown(KeyCode.F5))
                {
                    // Turning help on hides the stats, the lead-tick stats and the test crosshair.
                    // ResetInputAxes clears this frame's input, so later GetKeyDown checks in this
                    // frame see nothing and at most one toggle fires.
                    ShowHelp = !ShowHelp;
                    if (ShowHelp)
                    {
                        ShowDbgStats = false;
                        ShowDbgLeadTicksStats = false;
                        ShowTestCrosshair = false;
                    }
                    Input.ResetInputAxes();
                }
                // Showing stats hides help; hiding stats also hides the lead-tick view, which
                // depends on them.
                if (Input.GetKeyDown(KeyCode.Alpha1))
                {
                    ShowDbgStats = !ShowDbgStats;
                    if (ShowDbgStats)
                        ShowHelp = false;
                    if (!ShowDbgStats)
                        ShowDbgLeadTicksStats = false;
                    Input.ResetInputAxes();
                }
                if (Input.GetKeyDown(KeyCode.Alpha2))
                {
                    // The lead-tick view can be on only while stats are on: with stats off, a
                    // press flips it to true and the next line sets it back to false.
                    ShowDbgLeadTicksStats = !ShowDbgLeadTicksStats;
                    if (!ShowDbgStats)
                        ShowDbgLeadTicksStats = false;
                    Input.ResetInputAxes();
                }
                if (Input.GetKeyDown(KeyCode.Alpha3))
                {
                    // Showing the test crosshair hides help.
                    ShowTestCrosshair = !ShowTestCrosshair;
                    if (ShowTestCrosshair)
                        ShowHelp = false;
                    Input.ResetInputAxes();
                }
                if (Input.GetKeyDown(KeyCode.Alpha4))
                {
                    ShowSettings = !ShowSettings;
                    Input.ResetInputAxes();
                }
                if (Input.GetKeyDown(KeyCode.Alpha5))
                {
                    ShowAudioInfo = !ShowAudioInfo;
                    Input.ResetInputAxes();
                }

                // These keys work only while stats are shown. U/I step fake lag by 20, J/K step
                // jitter by 3, N/M step loss by 1, and V/B step its max sequence by 1. Decreases
                // clamp at 0, e.g. lag 10 minus 20 gives 0; increases have no cap.
                if (ShowDbgStats)
                {
                    if (Input.GetKeyDown(KeyCode.U))
                    {
                        Common.Game.Net.fakeLag -= 20;
                        if (Common.Game.Net.fakeLag < 0)
                        {
                            Common.Game.Net.fakeLag = 0;
                        }
                    }
                    if (Input.GetKeyDown(KeyCode.I))
                        Common.Game.Net.fakeLag += 20;
                    if (Input.GetKeyDown(KeyCode.J))
                    {
                        Common.Game.Net.fakeJitter -= 3;
                        if (Common.Game.Net.fakeJitter < 0)
                        {
                            Common.Game.Net.fakeJitter = 0;
                        }
                    }
                    if (Input.GetKeyDown(KeyCode.K))
                        Common.Game.Net.fakeJitter += 3;
                    if (Input.GetKeyDown(KeyCode.N))
                    {
                        Common.Game.Net.fakeLoss--;
                        if (Common.Game.Net.fakeLoss < 0)
                        {
                            Common.Game.Net.fakeLoss = 0;
                        }
                    }
                    if (Input.GetKeyDown(KeyCode.M))
                        Common.Game.Net.fakeLoss++;
                    if (Input.GetKeyDown(KeyCode.V))
                    {
                        Common.Game.Net.fakeLossMaxSequence--;
                        if (Common.Game.Net.fakeLossMaxSequence < 0)
                        {
                            Common.Game.Net.fakeLossMaxSequence = 0;
                        }
                    }
                    if (Input.GetKeyDown(KeyCode.B))
                        Common.Game.Net.fakeLossMaxSequence++;
                }
            }
        }

        void OnDestroy()
        {
            // Only the registered instance clears the static, so a duplicate that never registered
            // cannot null it.
            if (Instance != this)
                return;

            Instance = null;
        }

        /// <summary>
        /// Throws when no GuiManager has registered; returns null outside game scenes or after a
        /// failed HUD load.
        /// </summary>
        [CanBeNull]
        public static Canvas GuiCanvas
        {
            get
            {
                if (Instance == null)
                    throw new System.Exception("Canvas Manager not initialized!");

                return Instance.guiCanvas;
            }
        }

        [CanBeNull]
        public static Transform GameOverlayParent
        {
            get
            {
                if (Instance == null)
                    throw new System.Exception("Canvas Manager not initialized!");

                return Instance.gameOverlay;
            }
        }

        public void SceneWasLoaded(SceneManager.SceneType sceneType)
        {
            // Duplicates never rebuild the HUD.
            if (Instance != this)
                return;

            // The previous canvas is destroyed and every cached reference cleared, so none points
            // at the old scene's HUD.
            if (guiCanvas != null)
            {
                Destroy(guiCanvas);
                knifeButton = null;
                shootButton = null;
                aimButton = null;
                pickupButton = null;
                grenadeButton = null;
                buttonsOverlay = null;
                guiCanvas = null;
                gameOverlay = null;
            }

            switch (sceneType)
            {
                case SceneManager.SceneType.Game:
                    // Always true after the reset above, so each game scene gets a fresh HUD from
                    // the prefab.
                    if (guiCanvas == null)
                    {
                        guiCanvas = Instantiate(UnityEngine.Resources.Load<GameObject>(HudCanvasResourcePath)).GetComponent<Canvas>();

                        // A prefab without a Canvas component stops setup here and leaves the
                        // overlay and buttons null.
                        if (guiCanvas == null)
                        {
                            Debug.LogError("Could not find HUD canvas! Resource path: \"" + HudCanvasResourcePath + "\"");
                            ClientMonitor.logger.Fatal(LogTag.GuiManager, "Could not find HUD canvas! Resource path: \"" + HudCanvasResourcePath + "\"", 0UL);
                            return;
                        }

                        // GameOverlay is looked up as a direct child; the buttons and the control
                        // pad are searched by name at any depth.
                        gameOverlay = guiCanvas.transform.FindChild("GameOverlay");
                        knifeButton = Utility.FindChildRecursively(guiCanvas.gameObject.transform, "KnifeButton").gameObject;
                        shootButton = Utility.FindChildRecursively(guiCanvas.gameObject.transform, "ShootButton").gameObject;
                        aimButton = Utility.FindChildRecursively(guiCanvas.gameObject.transform, "AimButton").gameObject;
                        pickupButton = Utility.FindChildRecursively(guiCanvas.gameObject.transform, "FirstAidKitButton").gameObject;
                        grenadeButton = Utility.FindChildRecursively(guiCanvas.gameObject.transform, "GrenadeButton").gameObject;
                        // Of the five buttons only the aim button stays active; the control pad's
                        // visibility is left to Update.
                        grenadeButton.SetActive(false);
                        knifeButton.SetActive(false);
                        shootButton.SetActive(false);
                        pickupButton.SetActive(false);
                        buttonsOverlay = Utility.FindChildRecursively(guiCanvas.gameObject.transform, "MobileControlPad").gameObject;
                        guiCanvas.name = "HUD Canvas";
                    }
                    break;

                case SceneManager.SceneType.MatchResult:
                    // The match result canvas is not tracked, so SceneWasLoaded does not destroy
                    // it on the next load.
                    Instantiate(UnityEngine.Resources.Load<GameObject>("Prefabs/UI/MatchResultCanvas"));
                    break;
            }
        }

        public void ShowFatalErrorMessage()
        {
            if (fatalMessageShowed == false)
            {
                // Puts one fatal-error prefab on each canvas present at this moment, the HUD
                // included.
                var canvas = FindObjectsOfType<Canvas>();
                if (canvas != null)
                {
                    for (int i = 0; i < canvas.Length; ++i)
                    {
                        var go = Instantiate(UnityEngine.Resources.Load<GameObject>(FATAL_ERROR_PREFAB_PATH));
                        go.transform.SetParent(canvas[i].transform, false);
                    }
                }
                else
                {
                    ClientMonitor.logger.Warning(LogTag.GuiManager, "ShowFatalErrorMessage Failed", 0ul);
                }

                // Set even when no canvas was found, so later fatal errors never add another
                // overlay.
                fatalMessageShowed = true;
            }
        }

        public void ShowReconnectMessage(Action onReconnectClick)
        {
            // A new set of messages appears only after a click has cleared the previous set.
            if (reconnectMessagesStack.Count == 0)
            {
                // The canvas list is taken before any message is added, so each existing canvas
                // gets exactly one.
                Canvas[] canvas = FindObjectsOfType<Canvas>();
                if (canvas != null)
                {
                    for (int i = 0; i < canvas.Length; ++i)
                    {
                        GameObject go = Instantiate(UnityEngine.Resources.Load<GameObject>(RECONNECT_MESSAGE_PREFAB_PATH));
                        var _onClick = go.GetComponent<Button>().onClick;
                        // Each button runs the caller's action, then destroys every message on
                        // every canvas, emptying the stack so the next call can show a new set.
                        UnityEngine.Events.UnityAction _temp = delegate {
                                                                            onReconnectClick();
                                                                            while (reconnectMessagesStack.Count != 0)
                                                                            {
                                                                                Destroy(reconnectMessagesStack.Pop().gameObject);
                                                                            }
                        }
                        ;
                        _onClick.AddListener(_temp);
                        go.transform.SetParent(canvas[i].transform, false);
                        reconnectMessagesStack.Push(go.transform);
                    }

                    // In the main menu, the view is locked if it is not already, and the battle
                    // button stops showing a search.
                    if (MainMenuApplication.Instance != null)
                    {
                        if (!MainMenuApplication.Instance.View.LockView.Enabled)
                        {
                            MainMenuApplication.Instance.View.LockView.Enable();
                        }
                        MainMenuApplication.Instance.View.ToBattleButtonView.IsSearching = false;
                    }
                }
            }
        }
    }
}
