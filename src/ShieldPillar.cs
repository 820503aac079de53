/*
 * Lowers the linked IslandKing's ShieldCount by one when the pillar is disabled or destroyed;
 * doOnce stops both callbacks from counting it twice.
 */
using UnityEngine;

public class ShieldPillar : MonoBehaviour {
	[SerializeField] private IslandKing islandKing_ref;
    private bool doOnce;

    void OnDisable() {
		if (islandKing_ref != null && !doOnce) {
            doOnce = true;
            islandKing_ref.ShieldCount--;
		}
	}

    void OnDestroy() {
        if (islandKing_ref != null && !doOnce) {
            doOnce = true;
            islandKing_ref.ShieldCount--;
        }
    }

}
