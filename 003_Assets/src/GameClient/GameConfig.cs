/*
 * Keeps one persistent config holder across scenes and lets the Main scene load only after a
 * version check. Awake destroys any later duplicate and replaces the default Config with one
 * deserialized from the Config resource when that works. It then reads the client version from the
 * Version resource and requests Version.txt from the configured resource URL. The response fills
 * the content version, and a coroutine checks every frame until a response has arrived and both
 * versions are equal before loading Main. On a mismatch an update prompt with a store link button
 * is shown and Main is not loaded.
 */
using System.Collections;
using BestHTTP;
using Common;
using GameClient.Storage;
using Config = GameClient.Storage.Config;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace GameClient {
  public sealed class GameConfig : MonoBehaviour {
    private static GameConfig instance;
    private Config storage = Config.GetDefault(); // Default config
    private bool versionConfirmed = false;
    public static string clientVersionText = "";
    public static string contentVersionText = "";

    /// <summary>
    /// Reads through the static instance, so it can only be used after an instance has run Awake.
    /// </summary>
    public static Config ConfigStorage { get { return instance.storage; } }

    public void SetConfig(Config config) {
      this.storage = config;
    }

    private void Awake() {
      if (instance != null) {
        Destroy(gameObject);
        return;
      }
      DontDestroyOnLoad(gameObject);
      instance = this;

      LoadConfig();
    }

    void OnDestroy() {
      if (instance != this) {
        return;
      }

      instance = null;
    }

    System.Collections.IEnumerator ConfirmVersion() {
      // The loop keeps waiting while the versions differ, so a mismatch never reaches the scene
      // load.
      while (!versionConfirmed || !clientVersionText.Equals(contentVersionText) ) {
        yield return null;
      }
      SceneManager.LoadScene("Main");
    }

    void LoadConfig() {
      // Config has to be loaded first because LoadVersion builds its request URL from
      // ConfigStorage.resourceUrl.
      TryLoadConfigFromResources();
      LoadVersion();
    }

    bool TryLoadConfigFromResources() {
      var configAsset = UnityEngine.Resources.Load<TextAsset>("Config");
      if (configAsset != null) {
        var config = Common.Utility.DeserializeCustomObject<Config>(configAsset.bytes, Config.ExtraTypes);
        if (config != null) {
          Debug.Log("Loaded config file from resource folder!");
          storage = config;
          return true;
        } else {
          Debug.LogError("Error loading config file from resource folder!");
        }
      }
      return false;
    }

    void LoadVersion() {
      {
        var versionAsset = UnityEngine.Resources.Load<TextAsset>("Version");
        if (versionAsset != null) {
          clientVersionText = versionAsset.text;
        }
      }
      var versionRequest = new HTTPRequest(new System.Uri(ConfigStorage.resourceUrl + "Version.txt"), HTTPMethods.Get, (HTTPRequest request, HTTPResponse response) => {
        contentVersionText = response.DataAsText;
        // A null body is treated as an empty version, so the comparisons below cannot throw.
        if (contentVersionText == null) contentVersionText = "";
        versionConfirmed = true;

        if (!clientVersionText.Equals(contentVersionText)) {
          var updatePrefab = UnityEngine.Resources.Load<GameObject>("Prefabs/UpdateRequestCanvas");
          var canvas = GameObject.Instantiate(updatePrefab);
          var button = canvas.transform.Find("Image/Button").GetComponent<Button>();
          var text = canvas.transform.Find("Image/Text").GetComponent<Text>();
          if (Application.systemLanguage == SystemLanguage.Russian) {
            text.text = "Необходимо обновить игру";
          } else {
            text.text = "Game update required";
          }
          button.onClick.AddListener(() => {
            Application.OpenURL("market://details?id=com.Dalrevik.Deathpool");
          });
        }
      });

      versionRequest.Send();
      StartCoroutine(ConfirmVersion());
    }

  }
}
