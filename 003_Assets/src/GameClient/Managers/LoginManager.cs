/*
 * Keeps the lobby network alive outside the game scene. After a drop it retries session restore up
 * to three times, drawing IMGUI overlays meanwhile. FixedUpdate pumps network messages and fires
 * the pending OnDataSetComplete once credentials exist, either a VK user id and key or a non-zero
 * debug id. ObtainLoginData installs that callback. The reconnect dialog either returns a
 * not-logged-in user to the main menu or installs a callback that runs Login.
 */
using System;
using System.Collections;
using GameClient.UI.MainMenu;
using GameClient.Menu;
using GameClient.Network;
using UnityEngine;
using Common;

namespace GameClient.Managers
{
  public class LoginManager : MonoBehaviour
  {
    private const int MaxConnectionRestoreTryCount = 3;
    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance wins.
    /// </summary>
    public static LoginManager instance = null;
    public string VKUserID;
    public string VKAuthKey = null;

    public Action OnDataSetComplete = null;

    public UInt64 DbgUserId = 0;

    LobbyNet net;
    public IGoogleLogin googleLogin = null;
    bool showConnectionMessage = false;
    private Coroutine restoreSesisonCoroutine;

    public void Awake()
    {
      instance = this;
      net = new LobbyNet();
    }

    void OnDestroy()
    {
      net.Stop();
    }

    void OnGUI()
    {
      if (net.ConnectionRestoreInProgress)
      {
        var windowRect = new Rect(Screen.width/2 - 300, Screen.height/2 - 100, 600, 200);
        GUI.Box(windowRect, "");
        GUILayout.BeginArea(windowRect);
        GUIStyle labelStyle = new GUIStyle(GUI.skin.label);
        labelStyle.alignment = TextAnchor.MiddleCenter;

        GUILayout.Label("Повторная установка соединения...", labelStyle);
        // The attempt count is shown one-based, so ConnectionRestoreTryCount 0 reads "1/3".
        GUILayout.Label("Попытка: " + (net.ConnectionRestoreTryCount + 1) + "/" + MaxConnectionRestoreTryCount, labelStyle);
        GUILayout.EndArea();
      }
      
      if (showConnectionMessage)
      {
        var windowRect = new Rect(0, 0, Screen.width, Screen.height);
        GUI.Box(windowRect, "");
        GUILayout.BeginArea(windowRect);
        GUIStyle labelStyle = new GUIStyle(GUI.skin.label);
        labelStyle.alignment = TextAnchor.MiddleCenter;
        labelStyle.padding.top = Screen.height / 2;
        GUILayout.Label("Установка соединения...", labelStyle);
        GUILayout.EndArea();
      }
    }

    void Update()
    {
      // The early return also leaves showConnectionMessage at whatever value it last had.
      if (SceneManager.CurrentSceneType == SceneManager.SceneType.Game) //  не разрываем соединение
        return;

      showConnectionMessage = false;

      if (!net.Connected())
      {
        //  если сессию не удалось восстановить несколько раз или авторизация провалилась - переходим в главное меню
        if (SceneManager.NotLoggedIn() || net.ConnectionRestoreTryCount == MaxConnectionRestoreTryCount || net.RestoreConnectionAuthFailed)
        {
          // The dialog is raised only while showErrorWindow is set, and its callback clears that
          // flag. Otherwise the full-screen connecting message is drawn.
          if (net.showErrorWindow)
          {
            GuiManager.Instance.ShowReconnectMessage(() =>
            {
              net.showErrorWindow = false;
              // With VKAuthKey cleared and DbgUserId 0, FixedUpdate holds the queued Login until a
              // new key arrives.
              VKAuthKey = null;
              googleLogin.RequestAuthCode(this);

              if (SceneManager.NotLoggedIn())
              {
                SceneManager.ResetLogin();
                SceneManager.LoadScene(GameConfig.ConfigStorage.mainMenuSceneName, SceneManager.SceneType.MainMenu);
              }
              else 
                OnDataSetComplete = () =>
                {
                  StartCoroutine(Login());
                };
            });

            return;
          }

          showConnectionMessage = true;
        }
        else
        {
          // A new restore starts only when none is running. Any earlier coroutine is stopped first
          // so at most one runs.
          if (net.ConnectionRestoreTryCount < MaxConnectionRestoreTryCount && !net.ConnectionRestoreInProgress)
          {
            if (restoreSesisonCoroutine != null)
              StopCoroutine(restoreSesisonCoroutine);
            restoreSesisonCoroutine = StartCoroutine(net.RestoreSession());
          }
        }
      }
    }

    public void FixedUpdate()
    {
      net.ProcessIncomingMessagesAndCallbacks();

      // Fires once and is cleared, so each installed callback runs a single time.
      if (OnDataSetComplete != null)
        if ((!string.IsNullOrEmpty(VKUserID) && !string.IsNullOrEmpty(VKAuthKey)) || DbgUserId != 0)
        {
          OnDataSetComplete();
          OnDataSetComplete = null;
        }
    }

    public void ObtainLoginData(Action onDataObtained)
    {
      OnDataSetComplete = onDataObtained;

      if (Application.isEditor)
      {
        // The int overload returns 0 through 9,999,999. The callback is fired directly here, so a
        // roll of 0 still proceeds.
        DbgUserId = (ulong)UnityEngine.Random.Range(0, 10000000);
        OnDataSetComplete();
        OnDataSetComplete = null;
      }
    }

    private IEnumerator Login()
    {
      // Runs the lobby login. On success it requests the profile, then refreshes the debug player
      // list and unlocks the main menu view if one exists.
      yield return StartCoroutine(LobbyNet.instance.Login(this, () =>
      {
        LobbyNet.instance.RequestProfile(() =>
        {
          DbgSelectPlayer.Refresh();
          if (MainMenuApplication.Instance != null)
            MainMenuApplication.Instance.View.LockView.Disable();
        });
      }));
    }
  }
}
