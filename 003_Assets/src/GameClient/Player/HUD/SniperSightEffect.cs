/*
 * Draws the world camera's image through a hidden sight shader whose sight texture is set from
 * outside. Initialize must run before SetTexture, because the material does not exist until then.
 */
using UnityEngine;

namespace GameClient.Player.HUD
{
	/// <summary>
	/// Sniper sight over the world camera's image.
	/// </summary>
	public class SniperSightEffect : MonoBehaviour
	{
		private Material material;

		public void Initialize()
		{
			// Repeated calls keep the first material.
			if (material != null)
				return;
			material = new Material(Shader.Find("Hidden/SniperSight"));
			material.hideFlags = HideFlags.HideAndDontSave;
		}

		public void SetTexture(Texture texture)
		{
			material.SetTexture("_SightTex", texture);
		}

		private void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			Graphics.Blit(source, destination, material, 0);
		}

		private void OnDestroy()
		{
			if (material != null)
				DestroyImmediate(material);
		}
	}
}
