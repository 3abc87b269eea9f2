/*
 * When the animator leaves the state this behaviour is attached to, it turns on ragdoll for the
 * SkinAnimationLoader above it and disables the animator so the animator stops driving the bones.
 */
using UnityEngine;
using GameClient.Inventory.Loaders;

namespace GameClient.AnimationBehavior
{
    public class AnimationBehavior : StateMachineBehaviour
    {
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            SkinAnimationLoader skinAnimationLoader = animator.gameObject.GetComponentInParent<SkinAnimationLoader>();
            skinAnimationLoader.RagdollEnabled = true;

            animator.enabled = false;
        }
    }
}
