/*
 * Draws light shafts from a sun Transform: the sun is projected into the viewport, bright areas of
 * the image are drawn into a quarter-size buffer by pass 0, radially blurred by pass 1 and then
 * added back over the source by pass 2. A sun behind the camera copies the image through
 * unchanged.
 */
using UnityEngine;


namespace PostEffects
{
	[System.Serializable]
	public class SunShafts : PostEffect
	{
		[Range(1, 4)]
		public int radialBlurIterations = 2;
		public Color sunColor = Color.white;
		public Color sunThreshold = new Color (0.87f, 0.74f, 0.65f);

		public Transform sunTransform;

		public float sunShaftBlurRadius = 2.5f;
		public float sunShaftIntensity = 1.15f;
		public float maxRadius = 0.75f;

		public override void CreateResources()
		{
			// The material is created only once and is hidden and not saved with the scene.
			if (material) return;
			Shader shader = Shader.Find("Hidden/SunShafts");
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

			Vector3 v = camera.WorldToViewportPoint(sunTransform.position);

			// Negative depth means the sun is behind the camera.
			if (v.z < 0f)
			{
				Graphics.Blit(source, destination);
				return;
			}

			// A 1920x1080 source gives 480x270 buffers.
			int rtW = source.width / 4;
			int rtH = source.height / 4;

			if (!downsampleCreated) Downsample(source);

			// The w component passes maxRadius along with the sun's viewport position.
			material.SetVector("_SunPosition", new Vector4(v.x, v.y, v.z, maxRadius));
			material.SetColor("_SunThreshold", sunThreshold);

			RenderTexture lrColorB;
			lrColorB = RenderTexture.GetTemporary(rtW, rtH);
			Graphics.Blit(source, lrColorB, material, 0);



			// radial blur:

			RenderTexture tmpBuffer2 = RenderTexture.GetTemporary(rtW, rtH);

			// With the default radius 2.5 the step is about 0.00326; with two iterations the four
			// blits use 1, 1, 2 and 3 steps.
			float blurStep = sunShaftBlurRadius / 768f;

			float _BlurRadius = blurStep;

			material.SetVector("_BlurRadius", new Vector4(_BlurRadius, _BlurRadius, 0f, 0f));

			_BlurRadius *= 6f;

			for (int it2 = 0; it2 < radialBlurIterations; it2++)
			{
				Graphics.Blit(lrColorB, tmpBuffer2, material, 1);

				_BlurRadius = ((blurStep * (it2 * 2f + 1f)));
				material.SetVector("_BlurRadius", new Vector4(_BlurRadius, _BlurRadius, 0f, 0f));

				// Each buffer is discarded just before it is overwritten, so its old contents need
				// not be kept.
				lrColorB.DiscardContents();
				Graphics.Blit(tmpBuffer2, lrColorB, material, 1);

				_BlurRadius = ((blurStep * (it2 * 2f + 2f)));
				material.SetVector("_BlurRadius", new Vector4(_BlurRadius, _BlurRadius, 0f, 0f));

				tmpBuffer2.DiscardContents();
			}

			RenderTexture.ReleaseTemporary(tmpBuffer2);


			// Default white at intensity 1.15 gives (1.15, 1.15, 1.15, 1.15).
			material.SetVector("_SunColor", new Vector4(sunColor.r, sunColor.g, sunColor.b, sunColor.a) * sunShaftIntensity);
			material.SetTexture("_ColorBuffer", lrColorB);

			Graphics.Blit(source, destination, material, 2);

			// Released only after pass 2 has read it as _ColorBuffer.
			RenderTexture.ReleaseTemporary(lrColorB);

		}
	}
}
