/*
 * Converts a list of Unity colliders into an array of PhyBepuDesc shape descriptions placed in
 * world space. Each collider is tested as a box, sphere, capsule, mesh or terrain in that order,
 * and any other collider type adds nothing. When isMoveCollision is true, only boxes and terrains
 * are accepted; a sphere, capsule or mesh logs an error and throws, which abandons the whole
 * conversion. Mesh colliders without a mesh and terrain colliders without terrain data are
 * skipped, and the output keeps the input order of the colliders that remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BEPUutilities;
using UnityEngine;
using Vector3 = BEPUutilities.Vector3;
using Quaternion = BEPUutilities.Quaternion;


namespace Common.Game.Physics
{
    public static class PhyBepuUnityUtils
    {
        /// <summary>
        /// descList is assigned only after the loop finishes, so an exception for an unsupported
        /// collider gives the caller no partial array. An empty list yields an empty array.
        /// </summary>
        public static void UnityCollidersToBepuDescList(List<Collider> colliders, out PhyBepuDesc[] descList, bool isMoveCollision)
        {
            var list = new List<PhyBepuDesc>();

            foreach (var collider in colliders)
            {
                var transform = collider.gameObject.transform;

                if (collider is BoxCollider)
                {
                    var boxCollider = (BoxCollider)collider;
                    var size = boxCollider.size;
                    var scale = transform.lossyScale;

                    // The box's local center is scaled by the world scale and then rotated by the
                    // world rotation, so the shape sits at the collider's center rather than at
                    // the object's pivot. For example, center (0,1,0) with lossyScale (2,2,2) and
                    // no rotation gives an offset of (0,2,0), which is added to the object's
                    // position.
                    Vector3 localOffset = new Vector3(boxCollider.center.x * scale.x, boxCollider.center.y * scale.y, boxCollider.center.z * scale.z);
                    // The Unity rotation's x, y, z and w components are copied one to one into
                    // BEPU's quaternion, and every shape below repeats this conversion.
                    Quaternion rotation = new Quaternion(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);

                    BEPUutilities.Quaternion.Transform(ref localOffset, ref rotation, out localOffset);

                    Vector3 position = new Vector3(transform.position.x + localOffset.X, transform.position.y + localOffset.Y, transform.position.z + localOffset.Z);

                    // Box extents are the collider size multiplied by the world scale on each
                    // axis, so a unit box under scale (2,3,4) becomes 2 wide, 3 high and 4 long.
                    var desc = new PhyBepuDesc
                    {
                        type = BepuEntityType.Box,
                        width = scale.x * size.x,
                        height = scale.y * size.y,
                        length = scale.z * size.z,
                        position = position,
                        orientation = rotation
                    };

                    list.Add(desc);
                }
                else if (collider is SphereCollider)
                {
                    if (isMoveCollision)
                    {
                        UnityEngine.Debug.LogError("Sphere collider is not supported in move physics!" +
                            " Use Box or Terrain!", collider.gameObject);
                        throw new Exception("Sphere collider is not supported in move physics!" +
                            " Use Box or Terrain!");
                    }

                    var sphereCollider = (SphereCollider)collider;
                    // Only the x scale sizes the radius, so scale (2,5,5) doubles the collider
                    // radius. The sphere sits at the object's position, the collider center is not
                    // used, and mass is fixed at one.
                    var radius = sphereCollider.radius;
                    var scale = transform.lossyScale;

                    var desc = new PhyBepuDesc
                    {
                        type = BepuEntityType.Sphere,
                        radius = scale.x * radius,
                        position = new Vector3(transform.position.x, transform.position.y, transform.position.z),
                        orientation = new Quaternion(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w),
                        mass = 1f
                    };
                    list.Add(desc);
                }
                else if (collider is CapsuleCollider)
                {
                    if (isMoveCollision)
                    {
                        UnityEngine.Debug.LogError("Capsule collider is not supported in move physics!" +
                            " Use Box or Terrain!", collider.gameObject);
                        throw new Exception("Capsule collider is not supported in move physics!" +
                            " Use Box or Terrain!");
                    }

                    var capsuleCollider = (CapsuleCollider)collider;
                    var height = capsuleCollider.height;
                    var radius = capsuleCollider.radius;
                    var scale = transform.lossyScale;
                    // Length is the capsule height times the y scale and radius is the capsule
                    // radius times the x scale, placed at the object's position and rotation.
                    var desc = new PhyBepuDesc
                    {
                        type = BepuEntityType.Capsule,
                        length = scale.y * height,
                        radius = scale.x * radius,
                        position = new Vector3(transform.position.x, transform.position.y, transform.position.z),
                        orientation = new Quaternion(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w),
                    };
                    list.Add(desc);
                }
                else if (collider is MeshCollider)
                {
                    if (isMoveCollision)
                    {
                        UnityEngine.Debug.LogError("Mesh collider is not supported in move physics!" +
                            " Use Box or Terrain!", collider.gameObject);
                        throw new Exception("Mesh collider is not supported in move physics!" +
                            " Use Box or Terrain!");
                    }

                    var meshCollider = (MeshCollider)collider;
                    if (meshCollider.sharedMesh == null)
                    {
                        continue;
                    }
                    var scale = transform.lossyScale;

                    // Vertices and triangle indices are copied in the mesh's local space, while
                    // the world scale, position and rotation travel separately in the description.
                    var desc = new PhyBepuDesc
                    {
                        type = BepuEntityType.StaticMesh,
                        scale = new Vector3(transform.lossyScale.x, transform.lossyScale.y, transform.lossyScale.z),
                        position = new Vector3(transform.position.x, transform.position.y, transform.position.z),
                        orientation = new Quaternion(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w),
                        meshVertices = new Vector3[meshCollider.sharedMesh.vertexCount],
                        meshTriangles = new int[meshCollider.sharedMesh.triangles.Count()]
                    };
                    var d = meshCollider.sharedMesh.vertices;
                    for (int i = 0; i < meshCollider.sharedMesh.vertexCount; i++)
                    {
                        var p = d[i];
                        desc.meshVertices[i] = new Vector3(p.x, p.y, p.z);
                    }

                    for (int i = 0; i < meshCollider.sharedMesh.triangles.Count(); i++)
                    {
                        desc.meshTriangles[i] = meshCollider.sharedMesh.triangles[i];
                    }

                    list.Add(desc);
                }
                else if (collider is TerrainCollider)
                {
                    var terrainCollider = (TerrainCollider)collider;

                    if (terrainCollider.terrainData == null)
                    {
                        continue;
                    }

                    var scale = transform.lossyScale;

                    // The heightmap is downsampled by four per axis using integer division, so a
                    // 513-sample side becomes 128 samples.
                    const int scaleFactor = 4;
                    int width = terrainCollider.terrainData.heightmapWidth / scaleFactor;
                    int height = terrainCollider.terrainData.heightmapHeight / scaleFactor;

                    // This is the world spacing between downsampled samples: size.x 512 over width
                    // 128 gives 4 units. The vertical scale stays one because heights are
                    // converted to world units below.
                    float widthScale = terrainCollider.terrainData.size.x / width;
                    float heightScale = terrainCollider.terrainData.size.z / height;

                    var desc = new PhyBepuDesc
                    {
                        type = BepuEntityType.Terrain,
                        scale = new Vector3(widthScale, 1, heightScale),
                        position = new Vector3(transform.position.x, transform.position.y, transform.position.z),
                        orientation = new Quaternion(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w),
                        heights = new float[width, height]
                    };

                    // GetHeights returns normalized heights indexed [row, column], with the row
                    // running along z, which is why the averaging reads heights[l, k] with the z
                    // index first.
                    var heights = terrainCollider.terrainData.GetHeights(0, 0, terrainCollider.terrainData.heightmapWidth, terrainCollider.terrainData.heightmapHeight);

                    for (int pi = 0; pi < width; pi++)
                    {
                        for (int pj = 0; pj < height; pj++)
                        {
                            float averageHeight = 0f;
                            int averageHeightsCount = 0;

                            // The upper bound pi * scaleFactor + scaleFactor - 1 takes three
                            // samples per axis, so each cell averages up to nine samples from its
                            // four-by-four block. The size checks stop reads past the edge. Since
                            // pi is below width, k always starts inside the heightmap and the
                            // count is at least one.
                            for (int k = pi * scaleFactor; k < pi * scaleFactor + scaleFactor - 1 && k < terrainCollider.terrainData.heightmapWidth; k++)
                            {
                                for (int l = pj * scaleFactor; l < pj * scaleFactor + scaleFactor - 1 && l < terrainCollider.terrainData.heightmapHeight; l++)
                                {
                                    averageHeight += heights[l, k];
                                    averageHeightsCount++;
                                }
                            }

                            // The normalized average is scaled by the terrain height into world
                            // units; an average of 0.25 on a terrain 600 high gives 150.
                            desc.heights[pi, pj] = averageHeight / averageHeightsCount * terrainCollider.terrainData.size.y;
                        }
                    }

                    list.Add(desc);
                }
            }

            descList = list.ToArray();
        }
    }
}
