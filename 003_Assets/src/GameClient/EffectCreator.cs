/*
 * Spawns a particle effect asynchronously. CreateEffect makes an empty holder object at the given
 * local pose, schedules its destruction after destroyTime seconds and attaches an EffectCreator,
 * whose Init starts loading the effect asset. When the asset arrives, the first loaded asset is
 * instantiated at the holder's pose, parented to it, passed to the callback and then moved to the
 * requested layer. Destroying the holder also cancels the load subscription.
 */
using UnityEngine;
using System;
using GameClient.Resources;

namespace GameClient {
  public class EffectCreator : MonoBehaviour {
    private Subscription subscription;

    public static void CreateEffect(string effectName, ResourceType resourceType, Vector3 localPos, Quaternion localRot, float destroyTime, int layer, Action<GameObject> createCallback, Transform parent = null) {
      GameObject effect = new GameObject("Effect: " + effectName);
      // Without a parent, the local position and rotation set below act as a world pose.
      if (parent != null) {
        effect.transform.parent = parent;
      }

      effect.transform.localPosition = localPos;
      effect.transform.localRotation = localRot;
      effect.AddComponent<EffectCreator>().Init(effectName, resourceType, layer, createCallback);
      UnityEngine.Object.Destroy(effect, destroyTime);
    }

    private void Init(string effectName, ResourceType resourceType, int layer, Action<GameObject> createCallback) {
      subscription = ResourceManager.LoadAssets(ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, effectName, resourceType, ResourceFormat.ParticlesEffect), ResourceLoader.Flags.LoadWithoutSubscriptions,
        (url, assets) => {
          var effect = Instantiate(assets[0], transform.position, transform.rotation) as GameObject;

          if (effect == null) {
            var errorMessage = "Could not instantiate effect asset! File: \"" + url + "\"";
            Debug.LogError(errorMessage);
            ClientMonitor.logger.Fatal(Common.Debug.LogTag.FILES, errorMessage, 0);
            return;
          }
          // As a child of the holder, the effect is destroyed along with it when destroyTime
          // expires.
          effect.transform.parent = transform;

          createCallback(effect);
          Utility.SetLayerRecursively(effect, layer);
        });
    }

    void OnDestroy() {
      if (subscription != null) {
        subscription.Unsubscribe();
      }
    }
  }
}
