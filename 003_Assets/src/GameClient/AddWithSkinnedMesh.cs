using UnityEngine;

namespace GameClient
{
	/// <summary>
	/// Marks an object that goes along with the skinned mesh it is under (SkinnedMeshTools).
	/// </summary>
	public class AddWithSkinnedMesh : MonoBehaviour
	{
	}
}
