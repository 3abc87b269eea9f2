using System.Collections.Generic;
using PostEffects;
using UnityEngine;

namespace GameClient
{
	/// <summary>
	/// Post effects of a camera: each enabled effect renders the previous one's image, in order.
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public class PostProcessing : MonoBehaviour
	{
		public Blood blood = new Blood();
		public DepthOfField dof = new DepthOfField();
		public Silhouette silhouette = new Silhouette();
		public SSAO ssao = new SSAO();
		public Bloom bloom = new Bloom();
		public ContrastEnhance contrastEnhance = new ContrastEnhance();
		public FXAA fxaa = new FXAA();
		public Vignette vignette = new Vignette();
		public SunShafts sunShafts = new SunShafts();
		public Upscale upscale = new Upscale();

		private delegate void Render(RenderTexture source, RenderTexture destination, RenderBuffer depthBuffer);

		private PostEffect[] Effects
		{
			get { return new PostEffect[] { ssao, silhouette, sunShafts, dof, bloom, contrastEnhance, blood, vignette, fxaa }; }
		}

		private Render[] Renders
		{
			get { return new Render[] { ssao.Render, silhouette.Render, sunShafts.Render, dof.Render, bloom.Render, contrastEnhance.Render, blood.Render, vignette.Render, fxaa.Render }; }
		}

		private void OnPreRender()
		{
			PostEffect.camera = GetComponent<Camera>();
			PostEffect.blurCreated = false;
			PostEffect.downsampleCreated = false;
			upscale.PreRender();
		}

		private void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			var effects = Effects;
			var renders = Renders;
			var steps = new List<Render>();
			for (int i = 0; i < effects.Length; i++)
			{
				if (effects[i].enabled)
					steps.Add(renders[i]);
			}

			if (steps.Count == 0)
			{
				Graphics.Blit(source, destination);
				return;
			}

			var current = source;
			for (int i = 0; i < steps.Count; i++)
			{
				var target = i == steps.Count - 1 ? destination : RenderTexture.GetTemporary(source.width, source.height, 0);
				steps[i](current, target, source.depthBuffer);
				if (current != source)
					RenderTexture.ReleaseTemporary(current);
				current = target;
			}
		}

		private void OnPostRender()
		{
			upscale.PostRender();
		}

		private void OnDisable()
		{
			foreach (var effect in Effects)
			{
				if (!effect.keepResources)
					effect.DestroyResources();
			}
		}
	}
}
