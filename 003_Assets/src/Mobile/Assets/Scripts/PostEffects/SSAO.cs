using UnityEngine;

namespace PostEffects
{
    [System.Serializable]
    public class SSAO : PostEffect
    {
        [Range(0.01f, 2)]
        public float radius = 0.4f;
        [Range(0, 4)]
        public float intensity = 1.5f;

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
            if (material)
            {
                Object.DestroyImmediate(material);
            }
        }

        public void Render(RenderTexture source, RenderTexture destination, RenderBuffer depthBuffer)
        {
            CheckResources();

            material.SetVector("_Params", new Vector4(radius, intensity, 0, 0));

            Graphics.Blit(source, destination, material, pass: 0);
        }
    }
}
