/*
 * Tonemapping and LUT color grading through the Amplify Color base shader. Render sets exposure,
 * fixed tonemap curve constants, the white point and the LUT texture, then picks a single shader
 * pass from quality, color space, camera HDR, dithering and tonemapper settings.
 */
using UnityEngine;

namespace PostEffects
{
    [System.Serializable]
    public class ColorCorrection : PostEffect
    {
        public const int LutSize = 32;
        public const int LutWidth = LutSize * LutSize; //1024
        public const int LutHeight = LutSize; // 32

        public float Exposure = 1.0f;
        public float LinearWhitePoint = 11.2f;

        public Tonemapping Tonemapper;
        public Quality QualityLevel = Quality.Standard;
        public bool ApplyDithering = false;

        public Texture LutTexture;

        public override void CreateResources()
        {
            // There is no early return here, but CheckResources only calls this while material is
            // null.
            Shader shader = Shader.Find("Hidden/Amplify Color/Base");
            material = new Material(shader);
        }

        public override void DestroyResources()
        {
            if (material != null)
            {
                Object.DestroyImmediate(material);
            }
        }

        private int ComputeShaderPass()
        {
            bool isMobile = (QualityLevel == Quality.Mobile);
            bool isLinear = (QualitySettings.activeColorSpace == ColorSpace.Linear);
            // camera is the static shared by all effects and must be set before Render.
            bool isHDR = camera.hdr;

            // Example: Standard quality, HDR camera, linear space, no dithering and
            // (int)Tonemapper of 1 give 0+2+8+0+1 = 11; Mobile quality without HDR in linear space
            // gives 18+1 = 19.
            int pass = isMobile ? 18 : 0;
            if (isHDR)
            {
                pass += 2;
                pass += isLinear ? 8 : 0; // GAMMA_TO_LINEAR
                pass += ApplyDithering ? 4 : 0;
                pass += (int)Tonemapper;
            }
            else
            {
                pass += isLinear ? 1 : 0; // GAMMA_TO_LINEAR
            }
            return pass;
        }

        public void Render(RenderTexture source, RenderTexture destination, RenderBuffer depthBuffer)
        {
            CheckResources();
            material.SetFloat("_Exposure", Exposure);
            // Fixed curve constants; only exposure and the white point are exposed as fields.
            material.SetFloat("_ShoulderStrength", 0.22f);
            material.SetFloat("_LinearStrength", 0.30f);
            material.SetFloat("_LinearAngle", 0.10f);
            material.SetFloat("_ToeStrength", 0.20f);
            material.SetFloat("_ToeNumerator", 0.01f);
            material.SetFloat("_ToeDenominator", 0.30f);
            material.SetFloat("_LinearWhite", LinearWhitePoint);
            material.SetTexture("_RgbTex", LutTexture);
            int pass = ComputeShaderPass();
            Graphics.Blit(source, destination, material, pass);
        }
    }
}
