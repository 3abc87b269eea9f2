/*
 * Unity component that only stores a body mass, defaulting to one.
 */
using UnityEngine;

namespace Common.Game.Physics
{
    public class BEPURigidBody : MonoBehaviour
    {
        public float mass = 1f;
    }
}
