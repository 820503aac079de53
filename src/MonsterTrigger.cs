/*
 * Keeps a set of NPCs hidden from level start and reveals them the first time an object tagged
 * Player enters this trigger; the trigger object then destroys itself, so it fires only once.
 */
using UnityEngine;

public class MonsterTrigger : MonoBehaviour
{
    [Tooltip("NPC objects to deactivate on level load and activate when player walks into trigger.")]
    public GameObject[] npcsToTrigger;

    void Start()
    {
        for (int i = 0; i < npcsToTrigger.Length; i++)
        {
            if (npcsToTrigger[i])
            {
                npcsToTrigger[i].SetActive(false);
            }
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            for (int i = 0; i < npcsToTrigger.Length; i++)
            {
                if (npcsToTrigger[i])
                {
                    npcsToTrigger[i].SetActive(true);
                }
            }
            Destroy(this.transform.gameObject);
        }
    }
}
