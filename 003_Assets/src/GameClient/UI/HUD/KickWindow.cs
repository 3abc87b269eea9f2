/*
 * Exposes static calls that show, hide and set the text of a "KickMessage" child window. They use
 * the instance stored in Awake, so they work only after Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.HUD
{
  public class KickWindow : MonoBehaviour
  {
    private GameObject windowObject;
    private Text text;
    private static KickWindow instance;

    void Awake()
    {
      instance = this;
      windowObject = transform.Find("KickMessage").gameObject;
      text = windowObject.transform.Find("Text").GetComponent<Text>();
      windowObject.SetActive(false);
    }

    public static void Enable()
    {
      instance.windowObject.SetActive(true);
    }

    public static void Disable()
    {
      instance.windowObject.SetActive(false);
    }

    public static void SetText(string message)
    {
      instance.text.text = message;
    }
  }
}
