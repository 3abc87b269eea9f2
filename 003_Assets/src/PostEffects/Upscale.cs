/*
 * Renders the camera into a smaller texture and stretches it back to the screen: PreRender swaps
 * the camera's target in before rendering and PostRender blits it out afterwards. At downsample
 * 0.5 a 1920x1080 camera draws at 960x540.
 */
using UnityEngine;


namespace PostEffects
{
	[System.Serializable]
	public class Upscale
	{
		[Range(0.25f, 1f)]
		public float downsample = 1f;
		private float prevDownsample = 1f;

		private RenderTexture targetTexture;

		public void CreateResources()
		{
			int w = (int)(PostEffect.camera.pixelWidth * downsample);
			int h = (int)(PostEffect.camera.pixelHeight * downsample);

			if (targetTexture == null)
			{
				targetTexture = new RenderTexture(w, h, 0);
				targetTexture.filterMode = FilterMode.Bilinear;
			}
			else
			{
				targetTexture.Release();
				targetTexture = new RenderTexture(w, h, 0);
			}
		}

		public void DestroyResources()
		{
			if (targetTexture)
			{
				targetTexture.Release();
				targetTexture = null;
				PostEffect.camera.targetTexture = null;
			}
		}

		public void PreRender()
		{
			// A changed value rebuilds the texture; going back to 1 frees it and stops redirecting
			// the camera.
			if (!Mathf.Approximately(prevDownsample, downsample))
			{
				prevDownsample = downsample;

				if (Mathf.Approximately(downsample, 1f))
				{
					downsample = 1f;
					prevDownsample = 1f;
					DestroyResources();
				}
				else
				{
					CreateResources();
				}
			}

			if (downsample < 1f)
			{
				PostEffect.camera.targetTexture = targetTexture;
			}
		}

		public void PostRender()
		{
			if (downsample < 1f)
			{
				PostEffect.camera.targetTexture = null;
				// A null destination makes Blit draw to the screen.
				Graphics.Blit(targetTexture, null);
			}
		}
	}
}
