/*
 * Anti-aliasing in one blit through the FXAA III console shader, with edge thresholds and
 * sharpness set from the fields on every call.
 */
using UnityEngine;

namespace PostEffects
{
    [System.Serializable]
    public class FXAA : PostEffect
    {
        public float edgeThresholdMin = 0.05f;
        public float edgeThreshold = 0.2f;
        public float edgeSharpness = 4.0f;

        public override void CreateResources()
        {
            if (material)
                return;
            Shader shader = Shader.Find("Hidden/FXAA III (Console)");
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

            material.SetFloat("_EdgeThresholdMin", edgeThresholdMin);
            material.SetFloat("_EdgeThreshold", edgeThreshold);
            material.SetFloat("_EdgeSharpness", edgeSharpness);
            
            // No pass is given, so Unity's default of -1 draws every pass of the shader.
            Graphics.Blit(source, destination, material);
        }
    }
}
