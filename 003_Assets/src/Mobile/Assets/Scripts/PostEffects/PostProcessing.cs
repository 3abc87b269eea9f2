using PostEffects;
using UnityEngine;

namespace GameClient
{
    /// <summary>
    /// Набор пост-эффектов камеры.
    /// </summary>
    public class PostProcessing : MonoBehaviour
    {
        public Blood blood = new Blood();
        public DepthOfField dof = new DepthOfField();
        public Silhouette silhouette = new Silhouette();
        public SSAO ssao = new SSAO();
        public Bloom bloom = new Bloom();
        public ContrastEnhance contrastEnhance = new ContrastEnhance();
        public FXAA fxaa = new FXAA();
        public Vignette vignette = new Vignette();
        public SunShafts sunShafts = new SunShafts();
        public Upscale upscale = new Upscale();
    }
}
