/*
 * Bloom built at quarter resolution: a bright-pass image is gathered into a small texture,
 * blurred, and combined with the source. The gather either reads PostEffect's shared half-size
 * downsample when needDownsample is set, or reduces the source itself in two separable blits. The
 * blur and final combine run the same way in both cases, and every temporary texture is released
 * before returning.
 */
using UnityEngine;

namespace PostEffects
{
    [System.Serializable]
    public class Bloom : PostEffect
    {
        [Range(0, 1.5f)]
        public float bloomThreshold = 0.25f;//var for _Params.w
        [Range(0, 2.5f)]
        public float bloomIntensity = 0.75f;//var for _Params.z
        [Range(1, 4)]
        public int bloomBlurIterations = 1;

        public override void CreateResources()
        {
            if (material)
                return;
            Shader shader = Shader.Find("Hidden/Bloom");
            material = new Material(shader);
            material.hideFlags = HideFlags.HideAndDontSave;
        }
        public override void DestroyResources()
        {
            if (material)
            {
                Object.DestroyImmediate(material);
            }
        }

        public void Render(RenderTexture source, RenderTexture destination, RenderBuffer depthBuffer)
        {
            CheckResources();

            // Quarter size; 1920×1080 gives 480×270, so one texel step is 1/480 wide and 1/270
            // high.
            int width = source.width / 4;
            int height = source.height / 4;
            float pixelWidth = 1f / width;
            float pixelHeight = 1f / height;

            RenderTexture finalDest = RenderTexture.GetTemporary(width, height);
            // The shared downsample is built here only if no effect has built it yet; otherwise
            // the cached one is reused.
            if (needDownsample)
            {
                if (!downsampleCreated)
                {
                    Downsample(source);
                }
                material.SetVector("_Params", new Vector4(0, 0, bloomIntensity, bloomThreshold));
                Graphics.Blit(downsampledScreen, finalDest, material, pass: 0);
            }
            else
            {
                //preparation
                RenderTexture temp = RenderTexture.GetTemporary(source.width, height, 0);
                // Vertical pass 1 into a full-width, quarter-height texture, then horizontal pass
                // 2 into the quarter-size target, which also receives intensity and threshold.
                blurMaterial.SetVector("_Params", new Vector4(0, pixelHeight));
                Graphics.Blit(source, temp, blurMaterial, pass: 1);
                blurMaterial.SetVector("_Params", new Vector4(pixelWidth, 0, bloomIntensity, bloomThreshold));
                Graphics.Blit(temp, finalDest, blurMaterial, pass: 2);
                RenderTexture.ReleaseTemporary(temp);
            }
            //create blur
            RenderTexture temp2 = RenderTexture.GetTemporary(width, height);
            // Each iteration blurs vertically then horizontally, ping-ponging between finalDest
            // and temp2 so the result ends in finalDest; DiscardContents tells Unity the old
            // contents are not needed.
            for (int i = 0; i < bloomBlurIterations; i++)
            {
                blurMaterial.SetVector("_Params", new Vector4(0, pixelHeight));
                Graphics.Blit(finalDest, temp2, blurMaterial, pass: 0);
                finalDest.DiscardContents();
                blurMaterial.SetVector("_Params", new Vector4(pixelWidth, 0));
                Graphics.Blit(temp2, finalDest, blurMaterial, pass: 0);
                temp2.DiscardContents();
            }
            RenderTexture.ReleaseTemporary(temp2);

            //final result
            material.SetTexture("_Bloom", finalDest);
            // Pass 1 combines the blurred _Bloom texture with the full-size source.
            Graphics.Blit(source, destination, material, pass: 1);
            RenderTexture.ReleaseTemporary(finalDest);
        }
    }
}
