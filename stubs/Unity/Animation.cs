// Stand-in for Unity's animation: an Animator that stores its parameters, clips and controllers without motion,
// a legacy Animation that plays nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public enum AnimatorCullingMode
    {
        CullUpdateTransforms = 1,
        CullCompletely
    }

    public enum AvatarIKGoal
    {
        LeftHand = 2,
        RightHand
    }

    public enum QueueMode
    {
        PlayNow = 2
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float time;

        public float normalizedTime { get { return time; } }
        public float length { get { return 0f; } }
        public int shortNameHash { get { return hash; } }

        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == hash;
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public virtual AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public AnimationClip this[string name]
        {
            get
            {
                AnimationClip clip;
                return overrides.TryGetValue(name, out clip) ? clip : null;
            }
            set { overrides[name] = value; }
        }

        public override AnimationClip[] animationClips
        {
            get { return runtimeAnimatorController == null ? new AnimationClip[0] : runtimeAnimatorController.animationClips; }
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, AnimatorControllerParameter> parameterInfo = new Dictionary<int, AnimatorControllerParameter>();
        private readonly Dictionary<int, object> values = new Dictionary<int, object>();
        private readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        private readonly Dictionary<int, int> states = new Dictionary<int, int>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public float speed { get; set; } = 1f;
        public bool isInitialized { get { return true; } }

        public AnimatorControllerParameter[] parameters
        {
            get { return new List<AnimatorControllerParameter>(parameterInfo.Values).ToArray(); }
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint crc = 0xFFFFFFFF;
                foreach (char ch in name)
                {
                    crc ^= (byte)ch;
                    for (int k = 0; k < 8; k++)
                        crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
                return (int)~crc;
            }
        }

        private void Store(string name, AnimatorControllerParameterType type, object value)
        {
            int hash = StringToHash(name);
            // Setting an unknown name registers it as a new parameter, and reading one silently
            // gives the default; Unity warns and leaves the controller's parameters unchanged.
            if (!parameterInfo.ContainsKey(hash))
                parameterInfo[hash] = new AnimatorControllerParameter { name = name, type = type };
            values[hash] = value;
        }

        private T Read<T>(int hash)
        {
            object v;
            return values.TryGetValue(hash, out v) && v is T ? (T)v : default(T);
        }

        public void SetBool(string name, bool value) { Store(name, AnimatorControllerParameterType.Bool, value); }
        public bool GetBool(string name) { return Read<bool>(StringToHash(name)); }
        public void SetFloat(string name, float value) { Store(name, AnimatorControllerParameterType.Float, value); }
        public float GetFloat(string name) { return Read<float>(StringToHash(name)); }
        public void SetInteger(string name, int value) { Store(name, AnimatorControllerParameterType.Int, value); }
        public void SetTrigger(string name) { Store(name, AnimatorControllerParameterType.Trigger, true); }
        public void ResetTrigger(string name) { Store(name, AnimatorControllerParameterType.Trigger, false); }

        /// <summary>
        /// Always 0, where Unity returns the named layer's index, or -1 when there is none.
        /// </summary>
        public int GetLayerIndex(string layerName) { return 0; }

        public float GetLayerWeight(int layerIndex)
        {
            float w;
            return layerWeights.TryGetValue(layerIndex, out w) ? w : (layerIndex == 0 ? 1f : 0f);
        }

        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            int hash;
            states.TryGetValue(layerIndex, out hash);
            // Every current state reads as finished (normalizedTime 1, length 0) and
            // IsInTransition is always false, where Unity reports real playback progress.
            return new AnimatorStateInfo { hash = hash, time = 1f };
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        public bool IsInTransition(int layerIndex) { return false; }

        public void Play(int stateNameHash, int layer, float normalizedTime) { states[layer < 0 ? 0 : layer] = stateNameHash; }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(StringToHash(stateName), layer, 0f); }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime) { Play(stateNameHash, layer, normalizedTime); }

        public void Rebind() { }
        public void StopPlayback() { }
        /// <summary>
        /// Advances nothing, where Unity's Update(deltaTime) evaluates the animator by that time
        /// step.
        /// </summary>
        public void Update(float deltaTime) { }
        public void SetTime(double time) { }
        public double GetTime() { return 0; }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
    }

    public class AnimationState
    {
        public string name { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip == null ? 0f : clip.length; } }
        public AnimationClip clip { get; set; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly Dictionary<string, AnimationState> clips = new Dictionary<string, AnimationState>();

        public bool isPlaying { get { return false; } }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                // Unknown names get a fresh state with no clip, where Unity's indexer returns
                // null.
                if (!clips.TryGetValue(name, out state))
                    clips[name] = state = new AnimationState { name = name };
                return state;
            }
        }

        /// <summary>
        /// Both Play overloads report true and nothing plays (isPlaying stays false); Unity returns
        /// false when the clip cannot be played.
        /// </summary>
        public bool Play() { return true; }
        public bool Play(string animation) { return true; }
        public AnimationState PlayQueued(string animation) { return this[animation]; }
        public AnimationState PlayQueued(string animation, QueueMode queue) { return this[animation]; }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(clips.Values).GetEnumerator();
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class ScriptableObject : Object
    {
    }
}
