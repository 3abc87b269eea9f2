using UnityEngine;

namespace GameClient
{
    /// <summary>
    /// Метка: объект переносится вместе со скиннутой моделью (SkinnedMeshTools.AddSkinnedMeshTo).
    /// </summary>
    public class AddWithSkinnedMesh : MonoBehaviour
    {
    }
}
