/*
 * Fades three HUD warning icons in and out: packet loss, high ping and low frame rate. For each
 * icon, a timer grows while its condition holds on consecutive frames and drops to 0 on the first
 * frame it does not. Once the timer reaches badConnectionTimeThreshold, the icon's alpha rises by
 * showSpeed per second; otherwise it falls at the same rate, clamped to 0..1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.HUD
{
    public class BadConnectionIcon : MonoBehaviour
    {
        #region Constants
        const float showSpeed = 1.15f;
        const float badConnectionTimeThreshold = 1.15f;
        /// <summary>
        /// A frame time of 0.065 s or more, that is below about 15.4 frames per second, counts as
        /// low fps.
        /// </summary>
        const float deltaTimeThreshold = 0.065f;
        #endregion

        #region Fields
        GameObject badConnectionIconObject;
        Image packetLossImage;
        Image highPingImage;
        Image lowFpsImage;

        float packetLossTimer = 0f;
        float highPingTimer = 0f;
        float lowFpsTimer = 0f;
        float packetLossIconAlpha = 0f;
        float highPingIconAlpha = 0f;
        float lowFpsIconAlpha = 0f;
        #endregion

        #region UnityEngine Methods
        private void Awake()
        {
            Transform badConnectionIconObjectTransform = this.transform.Find("BadConnection");
            badConnectionIconObject = badConnectionIconObjectTransform.gameObject;
            packetLossImage = badConnectionIconObjectTransform.Find("PacketLoss").gameObject.GetComponent<Image>();
            highPingImage = badConnectionIconObjectTransform.Find("HighPing").gameObject.GetComponent<Image>();
            lowFpsImage = badConnectionIconObjectTransform.Find("LowFps").gameObject.GetComponent<Image>();
        }
        
        private void Update()
        {
            var deltaTime = Time.deltaTime;

            if (GameMatch.instance.isPacketLoss)
            {
                packetLossTimer += deltaTime;
            }
            else
            {
                packetLossTimer = 0f;
            }

            if (GameMatch.instance.isHighPing)
            {
                highPingTimer += deltaTime;
            }
            else
            {
                highPingTimer = 0f;
            }

            if (deltaTime >= deltaTimeThreshold)
            {
                lowFpsTimer += deltaTime;
            }
            else
            {
                lowFpsTimer = 0f;
            }

            // At 1.15 per second, a hidden icon reaches full alpha about 0.87 s after its
            // threshold is crossed, and fades out fully in the same time.
            float alphaChange = showSpeed * deltaTime;

            packetLossIconAlpha = Mathf.Clamp01(packetLossIconAlpha + (packetLossTimer >= badConnectionTimeThreshold ? alphaChange : -alphaChange));
            highPingIconAlpha = Mathf.Clamp01(highPingIconAlpha + (highPingTimer >= badConnectionTimeThreshold ? alphaChange : -alphaChange));
            lowFpsIconAlpha = Mathf.Clamp01(lowFpsIconAlpha + (lowFpsTimer >= badConnectionTimeThreshold ? alphaChange : -alphaChange));

            // Only alpha changes; the RGB is set to white every frame, replacing any tint set on
            // the images.
            packetLossImage.color = new Color(1f, 1f, 1f, packetLossIconAlpha);
            highPingImage.color = new Color(1f, 1f, 1f, highPingIconAlpha);
            lowFpsImage.color = new Color(1f, 1f, 1f, lowFpsIconAlpha);
        }
        #endregion
    }
}
