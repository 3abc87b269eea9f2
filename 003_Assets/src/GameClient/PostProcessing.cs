/*
 * Each frame, runs a camera's image through a fixed chain of post effects, turning only the
 * enabled ones into passes in the order SSAO, depth of field, silhouette, sun shafts, bloom,
 * contrast enhance, blood, vignette, FXAA. It first sets the shared static state on PostEffect:
 * the camera and the per-frame flags. Upscale is not a pass; it works around rendering in
 * OnPreRender and OnPostRender.
 */
using System;
using System.Collections.Generic;
using PostEffects;
using UnityEngine;

namespace GameClient
{
    /// <summary>
    /// Пост-эффекты камеры: держит эффекты и проводит картинку через включённые.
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

        private new Camera camera;

        private void Awake()
        {
            camera = GetComponent<Camera>();
            // The blur material is static and shared, so only the first PostProcessing to wake
            // creates it and later ones reuse it.
            if (!PostEffect.blurMaterial)
            {
                PostEffect.blurMaterial = new Material(Shader.Find("Hidden/Blur"));
                PostEffect.blurMaterial.hideFlags = HideFlags.HideAndDontSave;
            }
        }

        private void OnPreRender()
        {
            PostEffect.camera = camera;
            upscale.PreRender();
        }

        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            PostEffect.camera = camera;
            // Cleared before any pass runs, so these flags never carry over from the previous
            // frame.
            PostEffect.blurCreated = false;
            PostEffect.downsampleCreated = false;
            PostEffect.needDownsample = sunShafts.enabled || contrastEnhance.enabled;

            var passes = new List<Action<RenderTexture, RenderTexture, RenderBuffer>>();
            Add(passes, ssao, ssao.Render);
            Add(passes, dof, dof.Render);
            Add(passes, silhouette, silhouette.Render);
            Add(passes, sunShafts, sunShafts.Render);
            Add(passes, bloom, bloom.Render);
            Add(passes, contrastEnhance, contrastEnhance.Render);
            Add(passes, blood, blood.Render);
            Add(passes, vignette, vignette.Render);
            Add(passes, fxaa, fxaa.Render);

            if (passes.Count == 0)
            {
                Graphics.Blit(source, destination);
                return;
            }
            RenderTexture current = source;
            for (int i = 0; i < passes.Count; i++)
            {
                // Every pass except the last writes a fresh temporary texture with no depth; the
                // last writes the destination. With three passes: source to A, A to B (A
                // released), B to destination (B released). Every pass gets the source's depth
                // buffer.
                RenderTexture target = i == passes.Count - 1 ? destination : RenderTexture.GetTemporary(source.width, source.height, 0);
                passes[i](current, target, source.depthBuffer);
                // The source belongs to the caller, so only temporaries made here are released.
                if (current != source)
                    RenderTexture.ReleaseTemporary(current);
                current = target;
            }
        }

        private void OnPostRender()
        {
            upscale.PostRender();
        }

        private void OnDestroy()
        {
            foreach (var effect in Effects())
                effect.DestroyResources();
            upscale.DestroyResources();
        }

        private static void Add(List<Action<RenderTexture, RenderTexture, RenderBuffer>> passes, PostEffect effect, Action<RenderTexture, RenderTexture, RenderBuffer> render)
        {
            // A disabled effect frees its resources on every frame it is skipped, unless
            // keepResources is set.
            if (effect.enabled)
                passes.Add(render);
            else if (!effect.keepResources)
                effect.DestroyResources();
        }

        /// <summary>
        /// Upscale is left out and released on its own in OnDestroy.
        /// </summary>
        private PostEffect[] Effects()
        {
            return new PostEffect[] { blood, dof, silhouette, ssao, bloom, contrastEnhance, fxaa, vignette, sunShafts };
        }
    }
}
