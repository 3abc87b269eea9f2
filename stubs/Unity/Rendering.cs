// Stand-in for Unity's rendering: cameras, renderers, particles and post effects keep their settings and draw nothing.
namespace UnityEngine
{
    public enum ColorSpace
    {
        Linear = 1
    }

    public class Renderer : Component
    {
        private Material[] sharedMats = new Material[0];

        public bool enabled { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }

        public Material sharedMaterial
        {
            get { return sharedMats.Length > 0 ? sharedMats[0] : null; }
            set { sharedMats = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            // This returns the stored array itself, so writing an element changes the renderer,
            // while Unity returns a copy of the array.
            get { return sharedMats; }
            set { sharedMats = value ?? new Material[0]; }
        }

        public Material material
        {
            // This returns the shared material itself, so edits reach every user of it, while
            // Unity's material getter makes a copy for this renderer.
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { return sharedMats; }
            set { sharedMats = value ?? new Material[0]; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
        public Mesh sharedMesh { get; set; }
        public Bounds localBounds { get; set; }
        public bool updateWhenOffscreen { get; set; }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.tag == "MainCamera" && c.enabled)
                        return c;
                return null;
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float aspect { get; set; } = 16f / 9f;
        public int cullingMask { get; set; } = -1;
        public bool hdr { get; set; }
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// Screen size is used even when targetTexture is set, while Unity uses the texture's size.
        /// </summary>
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        /// <summary>
        /// This stays identity as the camera moves unless assigned, while Unity derives it from the
        /// camera's transform.
        /// </summary>
        public Matrix4x4 worldToCameraMatrix { get; set; } = Matrix4x4.identity;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (local.z == 0f)
                return new Vector3(0.5f, 0.5f, 0f);
            float f = 1f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            return new Vector3(0.5f + local.x * f / aspect / local.z / 2f, 0.5f + local.y * f / local.z / 2f, local.z);
        }
    }

    public enum ParticleSystemSimulationSpace
    {
        Local
    }

    public class ParticleSystem : Component
    {
        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Vector3 rotation3D { get; set; }
            public float startLifetime { get; set; }
        }

        public ParticleSystemSimulationSpace simulationSpace { get; set; }
        public float time { get; set; }

        public void Emit(EmitParams emitParams, int count) { }
        public void Play(bool withChildren) { }
    }

    public enum Space
    {
        World
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
        public static void Blit(Texture source, Material mat, int pass = -1) { }
        public static void SetRenderTarget(RenderBuffer colorBuffer, RenderBuffer depthBuffer) { }
    }

    public static class GL
    {
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture)
        {
            // The matrix is returned unchanged, while Unity adjusts it for the graphics API in
            // use.
            return proj;
        }
    }

    public static class QualitySettings
    {
        public static ColorSpace activeColorSpace { get { return ColorSpace.Linear; } }
        public static int vSyncCount { get; set; }
        private static int level = 2;

        public static void SetQualityLevel(int index)
        {
            level = index;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off
    }

    public enum CompareFunction
    {
        Always = 8
    }

    public enum StencilOp
    {
        Replace = 2
    }
}
