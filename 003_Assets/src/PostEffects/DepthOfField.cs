/*
 * Depth of field: writes a per-pixel blur mask into an 8-bit texture while the scene depth buffer
 * is bound, reduces and processes that mask at half resolution, then mixes the sharp source with
 * the shared quarter-resolution blurred screen using it. World and weapon get separate focus
 * values and falloff exponents. All temporaries are released by the end.
 */
using UnityEngine;

namespace PostEffects
{
    [System.Serializable]
    public class DepthOfField : PostEffect
    {
        public float focusDistance = 5;
        public float clearDistanceWorld = 5;
        public float clearDistanceWeapon = 0.2f;
        public float powWorld = 2;
        public float powWeapon = 8;

        public override void CreateResources()
        {
            if (material)
                return;
            Shader shader = Shader.Find("Hidden/DepthOfField");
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

            // Clamping writes back into the public fields, so values outside the camera's clip
            // range are changed for good.
            focusDistance = Mathf.Clamp(focusDistance, camera.nearClipPlane, camera.farClipPlane);
            clearDistanceWorld = Mathf.Clamp(clearDistanceWorld, camera.nearClipPlane, camera.farClipPlane);
            clearDistanceWeapon = Mathf.Clamp(clearDistanceWeapon, camera.nearClipPlane, camera.farClipPlane);
            float sceneRange = camera.farClipPlane - camera.nearClipPlane;
            // Example with near 0.3 and far 1000: sceneRange is 999.7 and focus = 999.7 / min(5,
            // 5) = 199.94; clearDistanceWeapon 0.2 is clamped to 0.3, so focusWeapon = 999.7 / 0.3
            // ≈ 3332.3.
            float focus = Mathf.Min(focusDistance, clearDistanceWorld);
            focus = sceneRange / focus;
            float focusWeapon = Mathf.Min(focusDistance, clearDistanceWeapon);
            focusWeapon = sceneRange / focusWeapon;

            if (!blurCreated)
            {
                Blur(source);
            }
            material.SetVector("_Params", new Vector4(focus, powWorld, focusWeapon, powWeapon));
            RenderTexture rtCOC = RenderTexture.GetTemporary(source.width, source.height, 0, RenderTextureFormat.R8);
            // Passes 0 and 1 are drawn with no destination, so they write into this mask with the
            // shared depthBuffer bound.
            Graphics.SetRenderTarget(rtCOC.colorBuffer, depthBuffer);
            Graphics.Blit(source, material, pass: 0);
            Graphics.Blit(source, material, pass: 1);
            int width = source.width / 2;
            int height = source.height / 2;
            // Mask reduction: full width and half height with pass 3, then half size with pass 4,
            // then passes 5 and 6 ping-pong so the result ends in rtCOC.
            RenderTexture temp = RenderTexture.GetTemporary(source.width, height, 0, RenderTextureFormat.R8);
            Graphics.Blit(rtCOC, temp, material, pass: 3);
            RenderTexture.ReleaseTemporary(rtCOC);
            rtCOC = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.R8);
            Graphics.Blit(temp, rtCOC, material, pass: 4);
            RenderTexture.ReleaseTemporary(temp);
            temp = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.R8);
            Graphics.Blit(rtCOC, temp, material, pass: 5);
            Graphics.Blit(temp, rtCOC, material, pass: 6);
            RenderTexture.ReleaseTemporary(temp);
            material.SetTexture("_MainTexBlurred", blurredScreen);
            material.SetTexture("_MaskTex", rtCOC);
            // Final pass 2 draws into destination with the same depth buffer bound, reading
            // blurredScreen and the mask; rtCOC is released only after that draw.
            Graphics.SetRenderTarget(destination.colorBuffer, depthBuffer);
            Graphics.Blit(source, material, pass: 2);
            RenderTexture.ReleaseTemporary(rtCOC);
        }
    }
}
