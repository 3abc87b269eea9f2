/*
 * Keeps one audio listener that survives scene loads, and offers static entry points for one-shot
 * and surface sounds. The first instance to wake becomes Instance. Every static method reads
 * Instance without a null check, so none may be called before Awake has run. The surface methods
 * also need Start, which creates the SurfaceAudioManager they forward to. The listener object
 * moves between a target (AttachAudioListener) and the manager itself (ResetAudioListener);
 * LockAudioListener pins it to the manager and turns attach calls into no-ops until unlocked.
 */
using JetBrains.Annotations;
using GameClient.Inventory.Weapons;
using GameClient.Managers;
using GameClient.Resources;
using UnityEngine;


namespace GameClient.Audio
{
    public class AudioManager : MonoBehaviour
    {
        [CanBeNull]
        public static AudioManager Instance;

        public GameObject listenerObj;

        public AudioListener listener;

        SurfaceAudioManager surfaceAudioManager;

        bool isLocked;

        void Awake()
        {
            // A later copy returns here and leaves Instance and the listener untouched.
            if (Instance != null)
                return;

            Instance = this;

            // A listener object is created only when none was assigned; it is kept across scene
            // loads and parented under the manager.
            if (Instance.listenerObj == null)
            {
                Instance.listenerObj = new GameObject("Player Ear");
                Instance.listener = Instance.listenerObj.AddComponent<AudioListener>();
                DontDestroyOnLoad(Instance.listenerObj);

                ResetAudioListener();
            }
        }

        void Start()
        {
            surfaceAudioManager = new SurfaceAudioManager();

            // Registers the explosion clip with the same arguments that PlayGrenadeExplosion
            // passes later.
            AudioClipStore.Add("grenade_explosion", ResourceType.General, 1, false);
        }

        public static void PlaySound(string soundName)
        {
            AudioClipHandle clipHandle = AudioClipStore.Add(soundName, ResourceType.General, 1, false);
            // UI sounds go through the UI mixer group; the AudioEvent2D is built around the handle
            // before Play and is not kept here.
            SingleAudioHandle handle = new SingleAudioHandle(clipHandle, MixerGroupManager.GetGroup(MixerGroupManager.Group.UI));
            new AudioEvent2D(handle);
            handle.Play();
        }

        private void SceneWasLoaded(SceneManager.SceneType sceneType)
        {
            // Removes the AudioListener from one Camera found in the new scene, so the manager's
            // listener object is the one hearing the scene.
            var cam = FindObjectOfType<Camera>();
            if (cam != null)
                Destroy(cam.gameObject.GetComponent<AudioListener>());
        }

        public static void PlayStepSoundEffect(Vector3 position, string physicMaterialName, bool left, bool local)
        {
            // A null or empty material name plays nothing.
            if(string.IsNullOrEmpty(physicMaterialName))
            {
                return;
            }
            Instance.surfaceAudioManager.PlayStepSound(position, physicMaterialName, left, local);
        }

        public static void PlaySurfaceHitSound(Vector3 position, string materialName, bool useRicochete)
        {
            Instance.surfaceAudioManager.PlaySurfaceHitSound(position, materialName, useRicochete);
        }

        public static void PlayGrenadeExplosion(Vector3 pos)
        {
            AudioClipHandle clipHandle = AudioClipStore.Add("grenade_explosion", ResourceType.General, 1, false);

            SingleAudioHandle handle = new SingleAudioHandle(clipHandle, MixerGroupManager.GetGroup(MixerGroupManager.Group.GrenadeExplosion));
            new AudioEvent3DPos(handle, pos);
            handle.Play();
        }

        public static void Load()
        {
            Instance.surfaceAudioManager.Load();
        }

        public static void AttachAudioListener(GameObject obj)
        {
            if (Instance.isLocked)
                return;

            // With worldPositionStays false the listener keeps its local offset, so it follows obj
            // at whatever local position it last had; only ResetAudioListener zeroes it.
            Instance.listenerObj.transform.SetParent(obj.transform, false);
            Instance.listener.enabled = true;
        }

        public static void LockAudioListener(bool @lock)
        {
            // Locking first returns the listener to the manager; unlocking leaves it where it is
            // until the next attach.
            if (@lock)
            {
                ResetAudioListener();
            }
            Instance.isLocked = @lock;
        }

        public static void ResetAudioListener()
        {
            Instance.listenerObj.transform.SetParent(Instance.gameObject.transform, false);
            Instance.listenerObj.transform.localPosition = Vector3.zero;
            Instance.listener.enabled = true;
        }

        public static bool CheckRayCast(AudioSource src, out float dist)
        {
            var dir = src.gameObject.transform.position - Instance.listenerObj.transform.position;
            RaycastHit hit;
            var ray = new Ray(Instance.listenerObj.transform.position, dir);
            // The ray runs from the listener toward the source and stops 0.1 short: a source 10
            // units away is tested over 9.9. Layer mask 1 limits hits to layer 0. True means
            // something lies in between, and dist holds its distance.
            var result = UnityEngine.Physics.Raycast(ray, out hit, dir.magnitude - 0.1f, 1);
            dist = hit.distance;
            return result;
        }
    }
}
