// Stand-in for Mesh Baker (DigitalOpus.MB.Core): the baker component keeps the objects it is given and, on Apply, gives the result object a skinned mesh renderer.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalOpus.MB.Core
{
    public enum MB_RenderType
    {
        meshRenderer,
        skinnedMeshRenderer
    }

    public enum MB2_OutputOptions
    {
        bakeIntoSceneObject,
        bakeMeshAssetsInPlace,
        bakeIntoPrefab
    }

    public delegate void GenerateUV2Delegate(Mesh m, float hardAngle, float packMargin);

    public class MB3_MeshCombiner
    {
        public MB_RenderType renderType;
        public MB2_OutputOptions outputOption;
        public bool optimizeAfterBake;
        public GameObject resultSceneObject;
        public bool recenterVertsToBoundsCenter;
        public readonly List<GameObject> objectsToCombine = new List<GameObject>();
    }

    public class MB3_MeshBaker : MonoBehaviour
    {
        public MB3_MeshCombiner meshCombiner = new MB3_MeshCombiner();

        public bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource)
        {
            if (gos != null)
                meshCombiner.objectsToCombine.AddRange(gos);
            if (deleteGOs != null)
                meshCombiner.objectsToCombine.RemoveAll(go => System.Array.IndexOf(deleteGOs, go) >= 0);
            return true;
        }

        public void Apply(GenerateUV2Delegate uv2GenerationMethod)
        {
            var result = meshCombiner.resultSceneObject;
            if (result != null && meshCombiner.renderType == MB_RenderType.skinnedMeshRenderer && result.GetComponent<SkinnedMeshRenderer>() == null)
                result.AddComponent<SkinnedMeshRenderer>();
        }
    }
}
