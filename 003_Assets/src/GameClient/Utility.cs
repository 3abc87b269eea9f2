/*
 * Static helpers over Unity transforms, game objects and animators; DeserializeCustomObject and
 * TruncateAngle only pass through to Common.Utility. The tree helpers recurse over a transform's
 * children depth first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameClient
{
    /// <summary>
    /// Helpers over Unity objects (the Unity-free ones are in Common.Utility).
    /// </summary>
    public static class Utility
    {
        public static T DeserializeCustomObject<T>(byte[] bytesArray, System.Type[] extraTypes)
        {
            return Common.Utility.DeserializeCustomObject<T>(bytesArray, extraTypes);
        }

        public static float TruncateAngle(float angle)
        {
            return Common.Utility.TruncateAngle(angle);
        }

        public static Transform FindChildRecursively(Transform parent, string name)
        {
            // A match deep inside an earlier child wins over a later sibling with the same name;
            // parent itself is never checked, and the result is null when nothing matches.
            foreach (Transform child in parent)
            {
                if (child.name == name)
                    return child;
                var found = FindChildRecursively(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        public static void SetLayerRecursively(this GameObject obj, int layer)
        {
            obj.layer = layer;
            foreach (Transform child in obj.transform)
                SetLayerRecursively(child.gameObject, layer);
        }

        // Путь от root (не включая его) до obj; includeSelf - включать ли имя самого obj, skip - сколько верхних имён пропустить.
        public static string GetFullPathFromTransform(Transform obj, bool includeSelf, int skip, Transform root)
        {
            var names = new List<string>();
            // Names are collected upward and prepended. For the chain R/A/B/C with root R, obj C,
            // includeSelf true and skip 1, the names are A, B, C and the result is "B/C". A root
            // that is not an ancestor lets the walk run to the top.
            for (var t = includeSelf ? obj : obj.parent; t != null && t != root; t = t.parent)
                names.Insert(0, t.name);
            // skip is capped at the name count, so skipping more names than exist gives an empty
            // string.
            return string.Join("/", names.GetRange(System.Math.Min(skip, names.Count), names.Count - System.Math.Min(skip, names.Count)).ToArray());
        }

        public static T[] FindObjectsOfType<T>(Transform root)
        {
            // Also finds inactive objects, and components on root's own object.
            return root.gameObject.GetComponentsInChildren<T>(true);
        }

        public static void CrossFadeAnimationOnce(this Animator animator, int stateHash, float transitionDuration, int layer, float normalizedTime = float.NegativeInfinity)
        {
            // Returns early when the state is already current, or already the target of a running
            // transition on that layer, so calling this every frame does not restart the fade.
            if (animator.GetCurrentAnimatorStateInfo(layer).shortNameHash == stateHash || animator.GetNextAnimatorStateInfo(layer).shortNameHash == stateHash)
                return;
            animator.CrossFade(stateHash, transitionDuration, layer, normalizedTime);
        }

        public static bool ContainsParameter(Animator animator, string name)
        {
            foreach (var parameter in animator.parameters)
                if (parameter.name == name)
                    return true;
            return false;
        }
    }
}
