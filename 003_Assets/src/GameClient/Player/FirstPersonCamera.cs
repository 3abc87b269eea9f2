/*
 * Builds and drives a first-person camera rig. Reset instantiates a camera animation prefab that
 * carries an Animator and gives it an offset child turned 270 degrees around y. It also creates a
 * Camera Root under this object that holds a clone of AvatarManager's scene camera. Each Update
 * copies the offset object's rotation and the animation object's position, raised by avatarHeight
 * while the root is attached, onto the root. The animation object is not parented to this object,
 * so it is destroyed separately.
 */
using GameClient.Managers;
using GameClient.Managers.Game;
using UnityEngine;

namespace GameClient.Player
{
    public class FirstPersonCamera : MonoBehaviour
    {
        public float avatarHeight = 1.57f;
        protected readonly Quaternion animationFix = Quaternion.Euler(0, 270, 0);

        public GameObject CameraAnimationObject { get; private set; }

        public GameObject CameraAnimationOffsetObject { get; private set; }

        public Animator CameraAnimator { get; private set; }

        public GameObject CameraRootObject { get; private set; }

        public GameObject WorldCameraObject { get; private set; }

        public Camera WorldCamera { get; private set; }

        public PostProcessing PostProcessing { get; private set; }

        /// <summary>
        /// Frame-rate display component looked up by name on the cloned camera; it is null when the
        /// camera has none.
        /// </summary>
        protected MonoBehaviour FPSComponnent = null;

        protected virtual void Awake()
        {
            Reset();
        }

        /// <summary>
        /// Destroying the animation object and the root also removes their children, including the
        /// offset object and the world camera. Reset calls this first, so a repeated Reset leaves
        /// no old rig behind.
        /// </summary>
        protected virtual void OnDestroy()
        {
            Destroy(CameraAnimationObject);
            Destroy(CameraRootObject);
        }

        public void DetachCamera()
        {
            if (!IsCameraRootAttached())
            {
                return;
            }

            // With no parent, the local position and rotation that Update sets on the root act as
            // world values.
            CameraRootObject.transform.parent = null;
        }

        public void AttachCamera()
        {
            if (IsCameraRootAttached())
            {
                return;
            }

            CameraRootObject.transform.parent = transform;
        }

        /// <summary>
        /// Requires Reset to have run, because it reads CameraRootObject.
        /// </summary>
        public bool IsCameraRootAttached()
        {
            return CameraRootObject.transform.parent == transform;
        }

        public virtual void Reset()
        {
            OnDestroy();

            var animationPrefab = UnityEngine.Resources.Load<GameObject>("Prefabs/CameraAnimation");
            CameraAnimationObject = Instantiate(animationPrefab);
            CameraAnimationObject.name = "Camera Animation";
            
            CameraAnimationOffsetObject = new GameObject("Camera Animation Offset");
            CameraAnimationOffsetObject.transform.parent = CameraAnimationObject.transform;
            CameraAnimationOffsetObject.transform.localPosition = Vector3.zero;
            CameraAnimationOffsetObject.transform.localRotation = animationFix;
            CameraAnimator = CameraAnimationObject.GetComponent<Animator>();

            CameraRootObject = new GameObject("Camera Root");
            CameraRootObject.transform.parent = transform;
            CameraRootObject.transform.localPosition = Vector3.zero;
            CameraRootObject.transform.localRotation = Quaternion.identity;

            var avatarManager = GameMatch.instance.GetManager<AvatarManager>();
            // The world camera is a clone of AvatarManager's scene camera, activated and tagged
            // MainCamera so Camera.main can find it.
            WorldCameraObject = Instantiate(avatarManager.cameraInScene.gameObject);
            WorldCameraObject.SetActive(true);
            WorldCameraObject.name = "World Camera";
            WorldCameraObject.tag = "MainCamera";
            WorldCameraObject.transform.parent = CameraRootObject.transform;
            WorldCameraObject.transform.localPosition = Vector3.zero;
            WorldCameraObject.transform.localRotation = Quaternion.identity;
            WorldCamera = WorldCameraObject.GetComponent<Camera>();
            WorldCamera.farClipPlane = 128;
            PostProcessing = WorldCameraObject.GetComponent<PostProcessing>();

            // 256 is bit 8, so layer 8 is added to what the camera renders; the far clip plane was
            // cut to 128 units just above.
            WorldCamera.cullingMask |= 256;
            // The FPS display starts disabled and is switched afterwards by UpdateFPSCounter.
            FPSComponnent = (MonoBehaviour)WorldCameraObject.GetComponent("FPSGraphC");
            if (FPSComponnent == null)
                Debug.LogError("Cannot obtain FPS component from Camera");
            else
                FPSComponnent.enabled = false;

            WorldCameraObject.AddComponent<WeaponFovController>();
        }

        /// <summary>
        /// Runs every frame. The FPS display follows ShowDbgStats, and each post-processing effect
        /// and the upscale downsample are copied from GuiManager, which requires a PostProcessing
        /// component on the cloned camera.
        /// </summary>
        protected void UpdateFPSCounter()
        {
            if (FPSComponnent != null)
            {
                if (FPSComponnent.enabled == true)
                {
                    if (GuiManager.Instance.ShowDbgStats == false)
                        FPSComponnent.enabled = false;
                }
                else
                {
                    if (GuiManager.Instance.ShowDbgStats == true)
                        FPSComponnent.enabled = true;
                }
            }

            PostProcessing.ssao.enabled = GuiManager.Instance.UseSSAO;
            PostProcessing.contrastEnhance.enabled = GuiManager.Instance.UseContrastEnhance;
            PostProcessing.fxaa.enabled = GuiManager.Instance.UseFXAA;
            PostProcessing.vignette.enabled = GuiManager.Instance.UseVignette;
            PostProcessing.sunShafts.enabled = GuiManager.Instance.UseSunShafts;
            PostProcessing.bloom.enabled = GuiManager.Instance.UseBloom;
            PostProcessing.upscale.downsample = GuiManager.Instance.Resolution;
        }

        protected void Update()
        {
            UpdateFPSCounter();
            // The animation object's world position becomes the root's local position.
            // avatarHeight is added only while attached, so a detached root sits at the raw
            // animation position in world space.
            var animationPosition = CameraAnimationObject.transform.position;
            if (IsCameraRootAttached())
            {
                animationPosition.y += avatarHeight;
            }
            var cameraRotation = CameraAnimationOffsetObject.transform.rotation;
            CameraRootObject.transform.localPosition = animationPosition;
            CameraRootObject.transform.localRotation = cameraRotation;
        }
    }
}
