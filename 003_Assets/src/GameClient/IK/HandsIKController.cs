/*
 * Drives the Animator's hand IK goals from two optional target transforms, and because of
 * ExecuteInEditMode it also does so while editing. Update finds the Animator on the same object.
 * OnAnimatorIK, which Unity calls during the IK pass, then pins each hand fully to its target or
 * releases it.
 */
using UnityEngine;

namespace GameClient.IK
{
    [ExecuteInEditMode]
    public class HandsIKController : MonoBehaviour
    {
        public Transform leftHand;
        public Transform rightHand;
    
        /// <summary>
        /// Looked up in Update, so an IK callback that arrives before the first Update does
        /// nothing.
        /// </summary>
        private Animator animator;
    
        void Update()
        {
            if (animator == null)
                animator = GetComponent<Animator>();
        }
    
        void OnAnimatorIK(int layerIndex)
        {
            if (animator == null)
                return;
            
            // A missing target sets both weights to 0, so animation alone drives that hand. An
            // assigned target uses weight 1, which fully overrides the animation.
            if (leftHand == null)
            {
                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0);
                animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0);
            }
            else
            {
                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1);
                animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1);
                    
                animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHand.position);
                animator.SetIKRotation(AvatarIKGoal.LeftHand, leftHand.rotation);
            }
    
            if (rightHand == null)
            {
                animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
                animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);
                return;
            }
            
            animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);
            animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1);
                    
            animator.SetIKPosition(AvatarIKGoal.RightHand, rightHand.position);
            animator.SetIKRotation(AvatarIKGoal.RightHand, rightHand.rotation);
        }
    }
}
