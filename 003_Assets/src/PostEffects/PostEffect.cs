/*
 * Base for the screen effects, giving each its own material plus static state shared by all of
 * them. Subclasses create the material lazily through CheckResources and free it in
 * DestroyResources. Downsample and Blur build the half-size downsampledScreen and quarter-size
 * blurredScreen and record that in downsampleCreated and blurCreated, so later effects reuse them.
 * blurMaterial and camera are not assigned here and must be set before any Render.
 */
using UnityEngine;

namespace PostEffects
{
    [System.Serializable]
    public abstract class PostEffect
    {
        public bool keepResources = false;
        public bool enabled = false;

        protected Material material = null;

        public static bool needDownsample = false;

        /// <summary>
        /// Nothing here sets these back to false; while true, Downsample and Blur are skipped and
        /// the cached textures are reused as they are.
        /// </summary>
        public static bool blurCreated = false;
        public static bool downsampleCreated = false;

        public static RenderTexture blurredScreen = null;
        public static RenderTexture downsampledScreen = null;

        public static Material blurMaterial = null;

        public static Camera camera = null;

        public abstract void CreateResources();
        public abstract void DestroyResources();

        protected void CheckResources()
        {
            if (material == null)
            {
                CreateResources();
            }
        }

        protected static void Downsample(RenderTexture source)
        {
            int width = source.width / 2;
            int height = source.height / 2;
            // The texture is reallocated only when the source size changes; Release frees the old
            // one's GPU memory.
            if (!downsampledScreen)
            {
                downsampledScreen = new RenderTexture(width, height, 0);
            }
            else if (downsampledScreen.width != width || downsampledScreen.height != height)
            {
                downsampledScreen.Release();
                downsampledScreen = new RenderTexture(width, height, 0);
            }
            // Separable blur with pass 1: vertical into a full-width, half-height texture, then
            // horizontal into the half-size target. A 1920×1080 source gives rt 1920×540 and
            // downsampledScreen 960×540.
            RenderTexture rt = RenderTexture.GetTemporary(source.width, height, 0);
            blurMaterial.SetVector("_Params", new Vector4(0, 1.0f / source.height));
            Graphics.Blit(source, rt, blurMaterial, pass: 1);
            blurMaterial.SetVector("_Params", new Vector4(1.0f / source.width, 0));
            Graphics.Blit(rt, downsampledScreen, blurMaterial, pass: 1);
            RenderTexture.ReleaseTemporary(rt);
            downsampleCreated = true;
        }

        protected static void Blur(RenderTexture source)
        {
            int width = source.width / 4;
            int height = source.height / 4;
            if (!blurredScreen)
            {
                blurredScreen = new RenderTexture(width, height, 0);
            }
            else if (blurredScreen.width != width || blurredScreen.height != height)
            {
                blurredScreen.Release();
                blurredScreen = new RenderTexture(width, height, 0);
            }
            // Blur works from the half-size image, so it creates that first when needed.
            if (!downsampleCreated)
            {
                Downsample(source);
            }
            // Pass 0 blurs vertically into rt (960×270 for a 1080p source) and then horizontally
            // into the 480×270 blurredScreen, with texel steps taken from the downsampled size.
            RenderTexture rt = RenderTexture.GetTemporary(downsampledScreen.width, height, 0);
            blurMaterial.SetVector("_Params", new Vector4(0, 1.0f / downsampledScreen.height));
            Graphics.Blit(downsampledScreen, rt, blurMaterial, pass: 0);
            blurMaterial.SetVector("_Params", new Vector4(1.0f / downsampledScreen.width, 0));
            Graphics.Blit(rt, blurredScreen, blurMaterial, pass: 0);
            RenderTexture.ReleaseTemporary(rt);
            blurCreated = true;
        }
    }
}
