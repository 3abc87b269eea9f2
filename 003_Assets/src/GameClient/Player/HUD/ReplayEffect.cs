using UnityEngine;

namespace GameClient.Player.HUD
{
	/// <summary>
	/// Replay look of the world camera's image (enabled while the match shows a replay).
	/// </summary>
	public class ReplayEffect : MonoBehaviour
	{
		private Material material;

		private void Awake()
		{
			material = new Material(Shader.Find("Hidden/Replay"));
			// The material is hidden and never saved with the scene, so OnDestroy has to destroy
			// it.
			material.hideFlags = HideFlags.HideAndDontSave;
		}

		private void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			// Uses the shader's first pass.
			Graphics.Blit(source, destination, material, 0);
		}

		private void OnDestroy()
		{
			if (material != null)
				DestroyImmediate(material);
		}
	}
}
