/*
 * Renames its GameObject to its hit box type on every Update, in the editor as well as at runtime.
 */
using Common.Game.Physics;
using UnityEngine;

namespace GameClient.Physics.HitBox
{
    [ExecuteInEditMode]
    [AddComponentMenu("")]
    public class HitBox : MonoBehaviour
    {
        public MannequinType mannequinType;
        public HitBoxType hitBoxType;

        protected void Update()
        {
            gameObject.name = hitBoxType.ToString();
        }
    }
}
