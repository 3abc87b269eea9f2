/*
 * A post effect with one hidden material, created only while none exists. Render calls
 * CheckResources and then blits source to destination through pass 0.
 */
using UnityEngine;

namespace PostEffects
{
    [System.Serializable]
    public class SSAO : PostEffect
    {
        public override void CreateResources()
        {
            if (material)
                return;
            Shader shader = Shader.Find("Hidden/SSAO");
            material = new Material(shader);
            material.hideFlags = HideFlags.HideAndDontSave;
        }
        public override void DestroyResources()
        {
            // A destroyed material tests false afterwards, so a later CreateResources builds a new
            // one.
            if (material)
            {
                Object.DestroyImmediate(material);
            }
        }

        public void Render(RenderTexture source, RenderTexture destination, RenderBuffer depthBuffer)
        {
            CheckResources();

            Graphics.Blit(source, destination, material, pass: 0);
        }
    }
}
