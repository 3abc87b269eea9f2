/*
 * Sets the minimap texture and passes the pan, zoom and rotation to the RawImage's material as
 * shader vectors. It also runs in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.HUD
{
  [RequireComponent(typeof(RawImage))]
  [ExecuteInEditMode]
  public class MiniMapImage : MonoBehaviour
  {
    private RawImage rawImage;

    public Texture Map
    {
      get { return rawImage.texture; }
      set { rawImage.texture = value; }
    }

    void OnEnable()
    {
      rawImage = GetComponent<RawImage>();
    }
    
    /// <summary>
    /// _Rotation packs a 2D rotation matrix as (cos, sin, -sin, cos). For example, 90 degrees gives
    /// (0, 1, -1, 0).
    /// </summary>
    public void SetTransform(Vector2 pivot, Vector2 scale, float angle)
    {
      var rad = angle * Mathf.Deg2Rad;
      var s = Mathf.Sin(rad);
      var c = Mathf.Cos(rad);
      rawImage.material.SetVector("_PivotScale", new Vector4(pivot.x, pivot.y, scale.x, scale.y));
      rawImage.material.SetVector("_Rotation", new Vector4(c, s, -s, c));
    }
  }
}
