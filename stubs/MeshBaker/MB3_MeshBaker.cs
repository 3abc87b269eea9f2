// Stand-in for Mesh Baker (DigitalOpus.MB.Core): the baker component keeps the objects it is given and, on Apply, puts
// them under its result object with their renderers off, as one combined object stands for them; no mesh is combined.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalOpus.MB.Core
{
	public enum MB_RenderType
	{
		meshRenderer,
		skinnedMeshRenderer,
	}

	public enum MB2_OutputOptions
	{
		bakeIntoSceneObject,
		bakeMeshAssetsInPlace,
		bakeIntoPrefab,
	}

	public class MB3_MeshCombinerSingle
	{
		public MB_RenderType renderType;
		public MB2_OutputOptions outputOption;
		public bool optimizeAfterBake;
		public GameObject resultSceneObject;
		public bool recenterVertsToBoundsCenter;
		public readonly List<GameObject> objectsInCombinedMesh = new List<GameObject>();
	}

	public class MB3_MeshBaker : MonoBehaviour
	{
		public delegate void GenerateUV2Delegate(Mesh mesh, float hardAngle, float packMargin);

		public MB3_MeshCombinerSingle meshCombiner = new MB3_MeshCombinerSingle();

		public bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource)
		{
			if (deleteGOs != null)
			{
				foreach (var go in deleteGOs)
					meshCombiner.objectsInCombinedMesh.Remove(go);
			}
			if (gos != null)
			{
				foreach (var go in gos)
				{
					if (!meshCombiner.objectsInCombinedMesh.Contains(go))
						meshCombiner.objectsInCombinedMesh.Add(go);
					if (disableRendererInSource && go.GetComponent<Renderer>() != null)
						go.GetComponent<Renderer>().enabled = false;
				}
			}
			return true;
		}

		public void Apply(GenerateUV2Delegate uv2GenerationMethod)
		{
			var result = meshCombiner.resultSceneObject != null ? meshCombiner.resultSceneObject : gameObject;
			foreach (var go in meshCombiner.objectsInCombinedMesh)
			{
				if (go.GetComponent<Renderer>() != null)
					go.GetComponent<Renderer>().enabled = false;
			}
			if (meshCombiner.renderType == MB_RenderType.skinnedMeshRenderer && result.GetComponent<SkinnedMeshRenderer>() == null)
				result.AddComponent<SkinnedMeshRenderer>();
		}
	}
}
