/*
 * Passes every collision on this object to CollisionHandler, with this object as the source.
 */
using UnityEngine;

namespace DigitalRuby.PyroParticles {
    public class FireCollisionForwardScript : MonoBehaviour {
        public ICollisionHandler CollisionHandler;

        public void OnCollisionEnter(Collision col) {
            CollisionHandler.HandleCollision(gameObject, col);
        }
    }
}
