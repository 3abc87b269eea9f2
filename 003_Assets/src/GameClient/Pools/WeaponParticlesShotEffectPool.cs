/*
 * Recycles shot effect objects built from one prefab. The pool creates hidden, inactive copies up
 * front and forces each particle system it finds into local simulation space. For first-person
 * pools it also applies WeaponFovController's custom MVP setup. Get takes the oldest parked item,
 * activates it and restarts each particle system from time zero.
 * WeaponShotEffectPoolItemController returns an item to its pool after a delay in unscaled time
 * and then removes itself.
 */
using System.Collections.Generic;
using UnityEngine;
using GameClient.Player;

namespace GameClient.Pools {

  public class WeaponShotEffectPoolItemController : MonoBehaviour {
    private WeaponParticlesShotEffectPool.WeaponParticlesShotEffectItem poolItem;
    private float time;
    private ulong id;

    public void Init(ulong id, WeaponParticlesShotEffectPool.WeaponParticlesShotEffectItem item, float destroyTime) {
      this.id = id;
      this.poolItem = item;
      // Uses unscaled time, so the return delay is unaffected by Time.timeScale.
      this.time = Time.unscaledTime + destroyTime;
    }

    private void Update() {
      if (time > Time.unscaledTime) {
        return;
      }

      poolItem.pool.Put(poolItem);
      // Only this controller component is destroyed. The effect object stays alive in the pool.
      Object.Destroy(this);
    }
  }

  public class WeaponParticlesShotEffectPool {
    private readonly GameObject prefab;
    private bool isFirstPerson;

    public int Count {
      get {
        return items.Count;
      }
    }

    protected readonly LinkedList<WeaponParticlesShotEffectItem> items = new LinkedList<WeaponParticlesShotEffectItem>();

    public WeaponParticlesShotEffectPool(GameObject prefab, int initialSize, bool isFirstPerson) {
      this.prefab = prefab;
      this.isFirstPerson = isFirstPerson;
      // Make instances for initial capacity
      for (int i = 0; i < initialSize; ++i) {
        Instantiate();
      }
    }

    private void Instantiate() {
      var obj = GameObject.Instantiate(prefab);
      if (isFirstPerson) {
        WeaponFovController.SetCustomMVP(obj, true);
      }

      var item = new WeaponParticlesShotEffectItem {
        pool = this,
        weaponShotEffectGameObject = obj,
        particleSystems = Utility.FindObjectsOfType<ParticleSystem>(obj.transform)
      };

      foreach (var lightConnection in item.particleSystems) {
        // Local simulation keeps emitted particles moving with the effect object once it is
        // reparented.
        lightConnection.simulationSpace = ParticleSystemSimulationSpace.Local;
      }

      Put(item);
    }

    public void Put(WeaponParticlesShotEffectItem item) {
      item.weaponShotEffectGameObject.transform.parent = null;
      item.weaponShotEffectGameObject.hideFlags = HideFlags.HideInHierarchy;
      item.weaponShotEffectGameObject.SetActive(false);
      // Appending here while Get takes from the front makes this pool first-in, first-out.
      items.AddLast(item);
    }

    public WeaponParticlesShotEffectItem Get() {
      if (items.Count == 0) {
        Debug.LogWarning("Pool is empty! Instantiate new object!");
        Instantiate();
      }

      var node = items.First;
      items.RemoveFirst();

      var result = node.Value;
      result.weaponShotEffectGameObject.hideFlags = HideFlags.None;
      result.weaponShotEffectGameObject.SetActive(true);
      foreach (var particleSystem in result.particleSystems) {
        particleSystem.time = 0f;
        // Play(false) restarts only this one system, so every system in the cached list is
        // restarted individually.
        particleSystem.Play(false);
      }

      return result;
    }

    public class WeaponParticlesShotEffectItem {
      public WeaponParticlesShotEffectPool pool;
      public GameObject weaponShotEffectGameObject;
      public ParticleSystem[] particleSystems;
    }
  }
}
