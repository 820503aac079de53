/*
 * Tracks the spots of an exploration mission: triggers report a reached spot by index, this
 * component turns on that spot's event object, enables the next child trigger in linear mode, and
 * signals the sibling MissionTrigger once every spot is marked reached.
 */
using UnityEngine;

public class ExplorationMission : MonoBehaviour
{
    [Space(10)]
    public ExplorationSpots[] exploreSpots;

    [Space(5)]
    [Tooltip("Set to true if it's a linear exploration mission")]
    public bool isLinear;

    int reachedCounter;

    // Use this for initialization
    void Start()
    {
        AssignSpotNumbers();
    }

    void AssignSpotNumbers()
    {
        for(int i=0; i < exploreSpots.Length; i++)
        {
            exploreSpots[i].spotNumber = i;
        }
    }

    public void ActivateEvents(int spotIndex)
    {
        if(exploreSpots[spotIndex].spotEvent && exploreSpots[spotIndex].spotEvent)
        {
            exploreSpots[spotIndex].spotEvent.SetActive(true);
        }
    }

    public void ActivateNextTrigger(int index)
    {
        // Assumes child order follows the spot indices; the last spot has no next one.
        if (index + 1 < exploreSpots.Length)
            transform.GetChild(index+1).gameObject.SetActive(true);
    }

    /// <summary>
    /// Recounts from zero on each call, so it can run after every reach; with an empty array the
    /// counts match at zero and the first call completes the mission.
    /// </summary>
    public void CheckCompletion()
    {
        reachedCounter = 0;
        for(int i=0; i < exploreSpots.Length; i++)
        {
            if (exploreSpots[i].reached)
            {
                reachedCounter++;
            }
        }

        if(reachedCounter == exploreSpots.Length && GetComponent<MissionTrigger>())
        {
            GetComponent<MissionTrigger>().MissionComplete();
        }
    }

    [System.Serializable]
    public class ExplorationSpots
    {
        public bool reached;
        public int spotNumber;

        [Space(5)]
        public GameObject spotEvent;
    }
}
