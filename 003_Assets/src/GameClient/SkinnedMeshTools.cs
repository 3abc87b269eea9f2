/*
 * Rebuilds an object's skinned meshes on another skeleton. Each SkinnedMeshRenderer under obj is
 * copied onto a new GameObject under root, with its bones looked up by name in root's hierarchy.
 * The source object can then be deactivated. Objects marked with AddWithSkinnedMesh are cloned and
 * placed at the matching path under root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameClient
{
    public static class SkinnedMeshTools
    {
        public static List<GameObject> AddSkinnedMeshTo(GameObject obj, Transform root)
        {
            return AddSkinnedMeshTo(obj, root, true);
        }

        public static List<GameObject> AddSkinnedMeshTo(GameObject obj, Transform root, bool hideFromObj)
        {
            var result = new List<GameObject>();
            // Renderers are collected before obj is deactivated, because this overload skips
            // inactive children.
            var skinnedRenderers = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
            
            foreach (var renderer in skinnedRenderers)
            {
                result.Add(ProcessBonedObject(renderer, root));
            }

            if (hideFromObj)
                obj.SetActive(false);

            // Passing true finds marked objects even though obj may already be inactive.
            foreach (var o in obj.GetComponentsInChildren<AddWithSkinnedMesh>(true))
            {
                GameObject addObject = o.gameObject;
                GameObject addInstance = UnityEngine.Object.Instantiate(addObject);
                addInstance.name = addObject.name;
                var smr = addInstance.GetComponent<SkinnedMeshRenderer>();
                var smrBounds = smr.localBounds;
                // Expand grows the size by 5, so each side moves out by 2.5.
                smrBounds.Expand(5);
                smr.localBounds = smrBounds;
                var path = Utility.GetFullPathFromTransform(addObject.transform, false, 0, obj.transform);
                // If the path does not exist under root, Find returns null and the clone is left
                // at the scene root.
                addInstance.transform.SetParent(root.Find(path), false);
            }
            
            return result;
        }

        private static GameObject ProcessBonedObject(SkinnedMeshRenderer renderer, Transform root)
        {
            var go = new GameObject(renderer.gameObject.name);
            go.transform.parent = root;
            var newRenderer = go.AddComponent<SkinnedMeshRenderer>();
            var bones = new Transform[renderer.bones.Length];
            for (int i = 0; i < renderer.bones.Length; i++)
            {
                // Each bone is matched by name only, and the first depth-first match wins. A name
                // missing from root leaves a null bone.
                bones[i] = FindChildByName(renderer.bones[i].name, root);
            }
            newRenderer.bones = bones;
            newRenderer.sharedMesh = renderer.sharedMesh;
            newRenderer.sharedMaterials = renderer.sharedMaterials;
            go.name = go.name;
            newRenderer.updateWhenOffscreen = false;
            var smrBounds = newRenderer.localBounds;
            smrBounds.Expand(5);
            newRenderer.localBounds = smrBounds;
            newRenderer.sharedMesh.MarkDynamic();
            return go;
        }

        /// <summary>
        /// Searches tr itself first, then its children depth-first. Returns null if no transform
        /// has the name.
        /// </summary>
        private static Transform FindChildByName(string name, Transform tr)
        {
            if (tr.name == name)
                return tr.transform;
            foreach (Transform child in tr)
            {
                var result = FindChildByName(name, child);
                if (result != null)
                    return result;
            }
            return null;
        }
    }
}
