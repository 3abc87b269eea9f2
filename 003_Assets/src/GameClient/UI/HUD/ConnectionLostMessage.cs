/*
 * Shows or hides a connection message panel each frame based on the GameMatch timeouts. While
 * localTime is 0 and DataCurrentTimeout is under 3000, it shows a localized waiting text.
 * Otherwise, when GSCurrentTimeout exceeds 2000 in an unfinished match, it shows the label's
 * original text with its [TIME] placeholder filled in. In all other cases the panel is hidden.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.HUD
{   
    public class ConnectionLostMessage : MonoBehaviour
    {
        #region Fields
        Text message;
        string messageTemplate;
        GameObject connectionLostMessageObject;
        #endregion

        #region UnityEngine Methods
        private void Awake()
        {
            Transform connectionLostMessageObjectTransform = this.transform.Find("ConnectionLostMessage");
            connectionLostMessageObject = connectionLostMessageObjectTransform.gameObject;
            message = connectionLostMessageObjectTransform.Find("Text").GetComponent<Text>();
            // The original label text is saved as the template before anything overwrites it, so
            // each later replacement starts from the [TIME] placeholder.
            messageTemplate = message.text;
            connectionLostMessageObject.SetActive(false);
        }

        // Update is called once per frame
        private void Update()
        {
            if (GameMatch.instance.localTime == 0 && GameMatch.instance.DataCurrentTimeout < 3000)
            {
                connectionLostMessageObject.SetActive(true);

                string newText = LocalizationManager.instance.GetLocalizedValue("WaitingForPlayersList");
                if (message.text != newText)
                {
                    message.text = newText;
                }
            }
            else if (GameMatch.instance.GSCurrentTimeout > 2000 && !GameMatch.instance.IsFinished())
            {
                connectionLostMessageObject.SetActive(true);

                // Integer division: a timeout of 4500 shows 4.
                string newText = messageTemplate.Replace("[TIME]", (GameMatch.instance.GSCurrentTimeout / 1000).ToString());
                if (message.text != newText)
                {
                    message.text = newText;
                }
            }
            else
            {
                connectionLostMessageObject.SetActive(false);
            }
        }
        #endregion
    }
}
