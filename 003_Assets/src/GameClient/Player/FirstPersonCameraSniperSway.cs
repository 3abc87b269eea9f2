using Common;
using Common.Game;
using UnityEngine;

namespace GameClient.Player
{
    /// <summary>
    /// Покачивание камеры при прицеливании со снайперским прицелом.
    /// </summary>
    public class FirstPersonCameraSniperSway : MonoBehaviour
    {
        private float time;

        public void Sway(ref CharacterSheetParams sheet, ref SniperSway sway)
        {
            time += Time.deltaTime;
            float amplitude = sheet.sniperSwayAmplitude * sway.amplitudeCoefficient;
            float pitch = amplitude * Mathf.Sin(time * sheet.sniperSwaySpeedYaw);
            float yaw = amplitude * Mathf.Sin(time * sheet.sniperSwaySpeedPitch);
            transform.localRotation = Quaternion.Euler(pitch, yaw, 0);
        }
    }
}
