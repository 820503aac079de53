/*
 * Marks one exploration spot as reached when the player enters its collider: the spot index comes
 * from the object's name, the parent ExplorationMission receives the event, next-trigger and
 * completion calls, and in linear missions only spot 0 starts active.
 */
using UnityEngine;

public class ExplorationTrigger : MonoBehaviour
{
    [Tooltip("Just attach the desired trigger collider")]
    [SerializeField]
    private SphereCollider sphereCol;
    [SerializeField]
    private BoxCollider boxCol;

    [SerializeField]
    private Color triggerColour;
    [SerializeField]
    private bool showTrigger;

    [Tooltip("The trigger number is fetched from the gameObject name")]
    [Space(5)]
    public int trigNumber;

    ExplorationMission exploreMission_ref;

    // Use this for initialization
    void Start()
    {
        exploreMission_ref = transform.parent.GetComponent<ExplorationMission>();

        if (gameObject.GetComponent<SphereCollider>())
        {
            sphereCol = gameObject.GetComponent<SphereCollider>();
            sphereCol.isTrigger = true;
        }

        if (gameObject.GetComponent<BoxCollider>())
        {
            boxCol = gameObject.GetComponent<BoxCollider>();
            boxCol.isTrigger = true;
        }

        // int.Parse throws if the name is not a plain integer; the number indexes both
        // exploreSpots and the parent's children, so an object named 2 must be the third child and
        // the third spot.
        trigNumber = int.Parse(gameObject.name);

        if(exploreMission_ref.isLinear == true && trigNumber != 0)
        {
            gameObject.SetActive(false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            exploreMission_ref.ActivateEvents(trigNumber);
            SetNextLinearExplorationSpot();
        }
    }

    void SetNextLinearExplorationSpot()
    {
        if (exploreMission_ref.isLinear)
        {
            exploreMission_ref.ActivateNextTrigger(trigNumber);
        }

        // Reached is set before the completion check so the spot just entered counts; entering
        // again sets it again without changing the count.
        exploreMission_ref.exploreSpots[trigNumber].reached = true;
        exploreMission_ref.CheckCompletion();
    }

    private void OnDrawGizmos()
    {
        if (showTrigger)
        {
            if (sphereCol != null)
            {
                Gizmos.color = triggerColour;
                Gizmos.DrawSphere(transform.position, sphereCol.radius);
            }

            if (boxCol != null)
            {
                Gizmos.color = triggerColour;
                Gizmos.DrawCube(transform.position, boxCol.size);
            }
        }

    }
}
