/*
 * A component that carries an animation clip together with a root bone name.
 */
using UnityEngine;

namespace GameClient.AnimationBehavior
{
    public class AnimationClipContainer: MonoBehaviour
    {
        public AnimationClip animation;
        public string rootBoneName;
    }
}
