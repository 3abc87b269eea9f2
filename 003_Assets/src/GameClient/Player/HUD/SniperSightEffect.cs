using UnityEngine;

namespace GameClient.Player.HUD
{
    /// <summary>
    /// Изображение снайперского прицела поверх камеры.
    /// </summary>
    public class SniperSightEffect : MonoBehaviour
    {
        private Texture texture;

        public void Initialize()
        {
            texture = null;
        }

        public void SetTexture(Texture sightTexture)
        {
            texture = sightTexture;
        }
    }
}
