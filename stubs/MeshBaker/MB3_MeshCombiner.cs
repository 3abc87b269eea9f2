// Stand-in for Mesh Baker's combiner (DigitalOpus.MB.Core.MB3_MeshCombiner, MB3_MeshCombinerSingle): holds the objects
// to combine and, on Apply, builds the combined renderer under resultSceneObject (bones and materials of the sources,
// an empty mesh).
using System.Collections.Generic;
using UnityEngine;

namespace DigitalOpus.MB.Core
{
    public abstract class MB3_MeshCombiner
    {
        public delegate void GenerateUV2Delegate(Mesh m, float hardAngle, float packMargin);

        public MB_RenderType renderType;
        public MB2_OutputOptions outputOption;
        public bool optimizeAfterBake;
        public GameObject resultSceneObject;
        public bool recenterVertsToBoundsCenter;

        public abstract bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource);
        public abstract void Apply(GenerateUV2Delegate uv2GenerationMethod = null);
    }

    public class MB3_MeshCombinerSingle : MB3_MeshCombiner
    {
        private readonly List<GameObject> objectsInCombinedMesh = new List<GameObject>();
        private GameObject targetRenderer;

        public override bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource)
        {
            if (deleteGOs != null)
                foreach (var go in deleteGOs)
                    objectsInCombinedMesh.Remove(go);
            if (gos != null)
                foreach (var go in gos)
                {
                    if (objectsInCombinedMesh.Contains(go))
                        continue;
                    objectsInCombinedMesh.Add(go);
                    if (disableRendererInSource && go.GetComponent<Renderer>() != null)
                        go.GetComponent<Renderer>().enabled = false;
                }
            return true;
        }

        public override void Apply(GenerateUV2Delegate uv2GenerationMethod = null)
        {
            if (targetRenderer == null)
            {
                targetRenderer = new GameObject(resultSceneObject.name + "-mesh");
                targetRenderer.transform.SetParent(resultSceneObject.transform, false);
                if (renderType == MB_RenderType.skinnedMeshRenderer)
                    targetRenderer.AddComponent<SkinnedMeshRenderer>();
                else
                    targetRenderer.AddComponent<MeshRenderer>();
            }
            var bones = new List<Transform>();
            var materials = new List<Material>();
            foreach (var go in objectsInCombinedMesh)
            {
                var renderer = go.GetComponent<Renderer>();
                if (renderer == null)
                    continue;
                materials.AddRange(renderer.sharedMaterials);
                var skinned = renderer as SkinnedMeshRenderer;
                if (skinned != null)
                    foreach (var bone in skinned.bones)
                        if (!bones.Contains(bone))
                            bones.Add(bone);
            }
            var result = targetRenderer.GetComponent<Renderer>();
            result.sharedMaterials = materials.ToArray();
            var skinnedResult = result as SkinnedMeshRenderer;
            if (skinnedResult != null)
            {
                skinnedResult.bones = bones.ToArray();
                // The combined mesh stays empty, a MeshRenderer result gets no mesh at all, and
                // uv2GenerationMethod, optimizeAfterBake and recenterVertsToBoundsCenter are
                // ignored; Mesh Baker merges the sources' geometry into the result mesh.
                skinnedResult.sharedMesh = new Mesh();
            }
        }
    }
}
