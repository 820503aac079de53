/*
 * Calls the player's fall handler when the player enters this trigger, and in the editor draws its
 * own box plus one box per child, each child using its own BoxCollider size at its position.
 */
using UnityEngine;

public class FallDeath : MonoBehaviour
{
    private BoxCollider boxCol;

    private DatabaseComponents dataComps;

    [SerializeField]
    private Color triggerColour;

    // Use this for initialization
    void Start()
    {
        // Cached once so OnTriggerEnter needs no lookup; the scene needs an object tagged Database
        // that carries DatabaseComponents.
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = triggerColour;

        if (gameObject.GetComponent<BoxCollider>())
        {
            if (!boxCol)
            {
                boxCol = gameObject.GetComponent<BoxCollider>();
            }
            Gizmos.DrawCube(transform.position, boxCol.size);
        }

        if(transform.childCount > 0)
        {
            for(int i=0; i < transform.childCount; i++)
            {
                Gizmos.DrawCube(transform.GetChild(i).position, transform.GetChild(i).GetComponent<BoxCollider>().size);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            print("Player is out of the death fall trigger");

            dataComps.player_ref.PlayerFall();
        }
    }
}
