// Stand-in for Mesh Baker's MB3_MeshBaker (Digital Opus): the component that combines the renderers of the objects
// it is given into one. Apply puts the combined renderer on a child of the result object: a SkinnedMeshRenderer with
// the bones and materials of the sources and an empty mesh (no geometry here).
using DigitalOpus.MB.Core;
using UnityEngine;

public class MB3_MeshBaker : MonoBehaviour
{
    public MB3_MeshCombinerSingle meshCombiner = new MB3_MeshCombinerSingle();

    public bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource)
    {
        return meshCombiner.AddDeleteGameObjects(gos, deleteGOs, disableRendererInSource);
    }

    public void Apply(MB3_MeshCombiner.GenerateUV2Delegate uv2GenerationMethod = null)
    {
        meshCombiner.Apply(uv2GenerationMethod);
    }
}
