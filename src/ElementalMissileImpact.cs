/*
 * Reports the missile's hit on the Player or Default layer to its ElementalMissile, then disables
 * its own sphere collider so the same impact is not reported again.
 */
using UnityEngine;

public class ElementalMissileImpact : MonoBehaviour {

    [SerializeField]
    private ElementalMissile missile_ref;

    void OnCollisionEnter(Collision collision) {

        if (collision.gameObject.layer == LayerMask.NameToLayer("Player")) {
            missile_ref.MissileCollided(gameObject.transform);
            gameObject.GetComponent<SphereCollider>().enabled = false;
        }

        if (collision.gameObject.layer == LayerMask.NameToLayer("Default")) {
            missile_ref.MissileCollided(gameObject.transform);
            gameObject.GetComponent<SphereCollider>().enabled = false;
        }
    }
}
