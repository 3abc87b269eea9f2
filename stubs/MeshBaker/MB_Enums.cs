// Stand-in for Mesh Baker's enums (DigitalOpus.MB.Core.MB_RenderType, MB2_OutputOptions).
namespace DigitalOpus.MB.Core
{
    public enum MB_RenderType
    {
        meshRenderer,
        skinnedMeshRenderer
    }

    public enum MB2_OutputOptions
    {
        bakeIntoPrefab,
        bakeMeshAssetsInPlace,
        bakeIntoSceneObject
    }
}
