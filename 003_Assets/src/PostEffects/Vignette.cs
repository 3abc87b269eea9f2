/*
 * Darkens the screen edges: a blurred copy of the source is made once and pass 0 combines it with
 * the source, using vignetteIntensity and vignetteBlur in the z and w of _Params.
 */
using UnityEngine;


namespace PostEffects
{
	[System.Serializable]
	public class Vignette : PostEffect
	{
		public float vignetteBlur = 0.7f;
		
		public float vignetteIntensity = 4f;

		public override void CreateResources()
		{
			// Made only once; hidden and not saved.
			if (material) return;
			Shader shader = Shader.Find("Hidden/Vignette");
			material = new Material(shader);
			material.hideFlags = HideFlags.HideAndDontSave;
		}

		public override void DestroyResources()
		{
			if (material) MonoBehaviour.DestroyImmediate(material);
		}

		public void Render(RenderTexture source, RenderTexture destination, RenderBuffer depthBuffer)
		{
			CheckResources();

			// The blur is computed only the first time, so later frames reuse the same blurred
			// screen.
			if (!blurCreated) Blur(source);

			material.SetVector("_Params", new Vector4(0f, 0f, vignetteIntensity, vignetteBlur));
			material.SetTexture("_VignetteTex", blurredScreen);
			
			Graphics.Blit(source, destination, material, 0);
		}
	}
}
