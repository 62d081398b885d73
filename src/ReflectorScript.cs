/*
 * A bumper that pushes back any body with a Rigidbody2D that hits it. For the player it vibrates
 * the device when the settingVibe preference is on, which it is by default (1). It holds the
 * animator's isForce flag while the body touches.
 */
using UnityEngine;

public class ReflectorScript : MonoBehaviour {
    public float power = 5000f;

    private Animator animator;

    void Awake() {
        animator = GetComponent<Animator>();
    }

    void OnCollisionEnter2D(Collision2D coll) {
        if (coll.gameObject.rigidbody2D) {
            if (coll.collider.CompareTag("Player")) {
                //햅틱(진동)
                int settingVibe = CryptoPlayerPrefs.GetInt("settingVibe", 1);
                bool bVibe = settingVibe > 0 ? true : false;
                if (bVibe)
                {
                    Handheld.Vibrate();
                }
            }

            animator.SetBool("isForce", true);

            Vector3 force = coll.transform.position - transform.position;
            Vector3 speed = coll.rigidbody.velocity;
            // The push is the unit vector from bumper to body plus the body's unit velocity, times
            // power. A body at rest off to the right gets 5000 along +x; a zero velocity adds
            // nothing.
            coll.gameObject.rigidbody2D.AddForce((force.normalized + speed.normalized) * power);
        }
    }

    void OnCollisionExit2D(Collision2D coll) {
        if (coll.gameObject.rigidbody2D) {
            animator.SetBool("isForce", false);
        }
    }
}
