using Common;
using UnityEngine;

namespace GameClient.Player
{
    /// <summary>
    /// Покачивание камеры в снайперском прицеле.
    /// </summary>
    public class FirstPersonCameraSniperSway : MonoBehaviour
    {
        public void Sway(ref CharacterSheetParams sheet, ref Common.Game.SniperSway sway)
        {
            var amplitude = sheet.sniperSwayAmplitude * sway.amplitudeCoefficient;
            var pitch = amplitude * Mathf.Sin(Time.time * sheet.sniperSwaySpeedPitch);
            var yaw = amplitude * Mathf.Sin(Time.time * sheet.sniperSwaySpeedYaw);
            transform.localRotation = Quaternion.Euler(pitch, yaw, 0);
        }
    }
}
