/*
 * A post effect with one hidden material; it draws the source through pass 0 into the
 * destination's colour buffer, with the given depth buffer bound as depth.
 */
using UnityEngine;

namespace PostEffects
{
    [System.Serializable]
    public class Silhouette : PostEffect
    {
        public override void CreateResources()
        {
            if (material)
                return;
            Shader shader = Shader.Find("Hidden/Silhouette");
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

            Graphics.SetRenderTarget(destination.colorBuffer, depthBuffer);
            // This Blit overload draws into the render target set just before it, pairing the
            // destination's colour with the passed depth.
            Graphics.Blit(source, material, pass: 0);
        }
    }
}
