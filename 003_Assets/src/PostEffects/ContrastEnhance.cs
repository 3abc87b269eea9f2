/*
 * Local contrast effect: the source and PostEffect's shared half-resolution blurred copy of the
 * screen are passed to the Hidden/ContrastEnhance shader and drawn in one blit.
 */
using UnityEngine;

namespace PostEffects
{
    [System.Serializable]
    public class ContrastEnhance : PostEffect
    {
        public float contrastIntensity = 0.5f;//var for _Params.z
        public float contrastThreshold;//var for _Params.w

        public override void CreateResources()
        {
            if (material)
                return;
            Shader shader = Shader.Find("Hidden/ContrastEnhance");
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

            // Builds the shared downsample only if no effect has built it yet; otherwise the
            // existing texture is reused as it is.
            if (!downsampleCreated)
            {
                Downsample(source);
            }
            material.SetTexture("_MainTexBlurred", downsampledScreen);
            material.SetVector("_Params", new Vector4(0, 0, contrastIntensity, contrastThreshold));

            Graphics.Blit(source, destination, material, pass: 0);
        }
    }
}
