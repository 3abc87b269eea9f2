/*
 * Full-screen blood overlay drawn in one blit through the Hidden/Blood shader, with its four
 * settings packed into _Params.
 */
using UnityEngine;

namespace PostEffects
{
    [System.Serializable]
    public class Blood : PostEffect
    {
        /// <summary>
        /// The 0.01 lower bound keeps 1 / bloodThreshold in Render finite, at most 100.
        /// </summary>
        [Range(0.01f, 1)]
        public float bloodThreshold = 0.2f;
        [Range(0, 1)]
        public float bloodIntensity = 0.4f;
        [Range(0, 1)]
        public float bloodRoundness = 0.4f;

        public override void CreateResources()
        {
            // Reuses an existing material. HideAndDontSave keeps it out of the scene and unsaved,
            // so DestroyResources is what frees it.
            if (material)
                return;
            Shader shader = Shader.Find("Hidden/Blood");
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

            // x is the aspect ratio (1920×1080 gives 1.778), y the reciprocal threshold (0.2 gives
            // 5), z roundness and w intensity.
            material.SetVector("_Params", new Vector4((float)source.width / source.height, 1.0f / bloodThreshold, bloodRoundness, bloodIntensity));
            
            Graphics.Blit(source, destination, material, pass: 0);
        }
    }
}
