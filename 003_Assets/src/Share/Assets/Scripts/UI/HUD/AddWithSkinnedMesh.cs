using UnityEngine;

namespace GameClient
{
    /// <summary>
    /// Метка: объект добавляется вместе со скинованным мешем.
    /// </summary>
    public class AddWithSkinnedMesh : MonoBehaviour
    {
    }
}
