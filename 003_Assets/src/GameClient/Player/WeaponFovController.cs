/*
 * Draws registered first-person meshes with their own field of view. SetCustomMVP switches every
 * renderer under an object to the CUSTOM_MVP keyword with a stencil write of 1. For non-particle
 * renderers it adds a copy that draws a depth-clear material. All of these materials go into a
 * static list. Before each render of a camera that has this component, OnPreRender builds a
 * projection from fov and writes each entry's full model-view-projection matrix into its
 * materials.
 */
using UnityEngine;

using System.Collections.Generic;

namespace GameClient.Player
{

    class WeaponFovController : MonoBehaviour
    {

        /// <summary>
        /// fov текущей камеры.
        /// </summary>
        public float fov { get; set; }

        new private Camera camera;

        /// <summary>
        /// Shared by all cameras with this component. Entries whose transform has been destroyed
        /// are removed at the next OnPreRender.
        /// </summary>
        private static List<CustomMVP> customMVPs = new List<CustomMVP>();

        /// <summary>
        /// Created on the first non-particle registration and reused by every depth-clear copy, at
        /// render queue 2010.
        /// </summary>
        private static Material clearDepthMaterial = null;

        void Awake()
        {
            camera = GetComponent<Camera>();
        }

        void OnPreRender()
        {
            customMVPs.RemoveAll((CustomMVP c) => c.transform == null);

            // Uses the camera's aspect ratio and clip planes, but takes the field of view from fov
            // instead of from the camera.
            var projection = Matrix4x4.Perspective(fov, camera.aspect, camera.nearClipPlane, camera.farClipPlane);
            // Converts the projection to the graphics API's convention for rendering into a
            // texture and combines it with the camera's view matrix. Each entry then only needs
            // its own object-to-world matrix.
            var MVP = GL.GetGPUProjectionMatrix(projection, true) * camera.worldToCameraMatrix;

            foreach (var mvp in customMVPs)
            {
                var calculatedMVP = MVP * mvp.transform.localToWorldMatrix;
                foreach (var m in mvp.materials)
                {
                    m.SetMatrix("_CustomMVP", calculatedMVP);
                }
            }
        }

        public static void SetCustomMVP(GameObject go, bool isParticleSystem = false)
        {
            foreach (var r in go.GetComponentsInChildren<Renderer>())
            {
                r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                for (int i = 0; i < r.materials.Length; i++)
                {
                    var m = r.materials[i];
                    m.EnableKeyword("CUSTOM_MVP");
                    // Every pixel these materials draw writes 1 into the stencil buffer, whatever
                    // the buffer held before.
                    m.SetInt("_StencilRef", 1);
                    m.SetInt("_StencilWriteMask", 1);
                    m.SetInt("_StencilCompFunc", (int)UnityEngine.Rendering.CompareFunction.Always);
                    m.SetInt("_StencilPassOp", (int)UnityEngine.Rendering.StencilOp.Replace);
                }

                var renderers = r.materials;

                if (!isParticleSystem)
                {
                    if (!clearDepthMaterial)
                    {
                        clearDepthMaterial = new Material(Shader.Find("Custom/DepthClear"));
                        clearDepthMaterial.renderQueue = 2010;
                    }

                    var parent = r.gameObject.transform.parent;
                    // The renderer is taken off its parent while it is cloned. Both it and the
                    // clone are then put under the original parent with their local transform
                    // values kept.
                    r.gameObject.transform.SetParent(null, false);
                    var clearDepthRenderer = GameObject.Instantiate(r);
                    r.gameObject.transform.SetParent(parent, false);
                    clearDepthRenderer.gameObject.transform.SetParent(parent, false);
                    var size = r.materials.Length;
                    var materials = new Material[size];
                    for (var index = 0; index < size; index++)
                    {
                        materials[index] = clearDepthMaterial;

                        // Render queue order: the depth clear at 2010, materials with the "Sight"
                        // shader at 2011, and materials at the default 2000 moved to 2012.
                        // Materials at any other queue keep their value.
                        if(r.materials[index].shader.name == "Sight")
                            r.materials[index].renderQueue = 2011;
                        else if (r.materials[index].renderQueue == 2000)
                            r.materials[index].renderQueue = 2012;
                    }

                    clearDepthRenderer.materials = materials;

                    // Holds the renderer's materials followed by the clone's materials, so
                    // OnPreRender writes the matrix into both.
                    renderers = new Material[renderers.Length * 2];
                    System.Array.Copy(r.materials, 0, renderers, 0, r.materials.Length);
                    System.Array.Copy(clearDepthRenderer.materials, 0, renderers, r.materials.Length, r.materials.Length);
                }

                // The entry uses the original renderer's transform, so the clone, which sits at
                // the same local pose under the same parent, gets the same matrix.
                CustomMVP customMVP = new CustomMVP { transform = r.gameObject.transform, materials = renderers };
                customMVPs.Add(customMVP);
            }
        }

        class CustomMVP
        {
            public Transform transform;
            public Material[] materials;
        }

    }

}
