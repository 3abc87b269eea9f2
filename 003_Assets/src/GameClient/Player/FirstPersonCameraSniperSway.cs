using Common;
using UnityEngine;

namespace GameClient.Player
{
	/// <summary>
	/// Sniper scope sway: the camera swings by the character sheet's amplitude and speeds, scaled by the avatar's sway state.
	/// </summary>
	public class FirstPersonCameraSniperSway : MonoBehaviour
	{
		public void Sway(ref CharacterSheetParams sheet, ref Common.Game.SniperSway sway)
		{
			float amplitude = sheet.sniperSwayAmplitude * sway.amplitudeCoefficient;
			float time = Time.time;
			float pitch = amplitude * Mathf.Sin(time * sheet.sniperSwaySpeedPitch);
			float yaw = amplitude * Mathf.Cos(time * sheet.sniperSwaySpeedYaw);
			transform.localRotation = Quaternion.Euler(pitch, yaw, 0);
		}
	}
}
