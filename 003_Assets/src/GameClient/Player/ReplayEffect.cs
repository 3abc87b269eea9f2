using UnityEngine;

namespace GameClient.Player
{
    /// <summary>
    /// Эффект картинки в режиме повтора.
    /// </summary>
    public class ReplayEffect : MonoBehaviour
    {
        private Material material;

        private void Awake()
        {
            material = new Material(Shader.Find("Hidden/Replay"));
            material.hideFlags = HideFlags.HideAndDontSave;
        }

        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            Graphics.Blit(source, destination, material, 0);
        }

        private void OnDestroy()
        {
            if (material)
                DestroyImmediate(material);
        }
    }
}
