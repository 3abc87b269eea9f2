using UnityEngine;

namespace GameClient.Inventory.Weapons
{
    /// <summary>
    /// The two arrays are parallel: animationTypes[i] names the clip at animationClips[i]. A type
    /// with no clip at its index resolves to null.
    /// </summary>
    public class WeaponAnimation : MonoBehaviour
    {
        /// <summary>
        /// The different types of weapon animation clips in this animation
        /// </summary>
        public WeaponAnimationClipType[] animationTypes;

        /// <summary>
        /// The weapon animation clips of this component
        /// </summary>
        public AnimationClip[] animationClips;
    
    }
}
