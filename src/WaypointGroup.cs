using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// The waypoints are this object's children in hierarchy order. Lines join each one to the next,
/// with none from the last back to the first.
/// </summary>
public class WaypointGroup : MonoBehaviour
{
	[Tooltip("True if waypoints in this group and lines between them should be drawn in editor.")]
    public bool drawWaypoints = true;
	// all waypoints
    [HideInInspector]
    public List<Transform> wayPoints = new List<Transform>();
	// my transform
	private Transform myTransform;

    void Start()
    {
		// create array of references to each child waypoint
		myTransform = transform;
        // Cleared first so that calling this again does not add duplicate entries.
        wayPoints.Clear();
        for (int i = 0; i < myTransform.childCount; i++)
            wayPoints.Add(myTransform.GetChild(i));

    }

    void OnDrawGizmos ()
    {
        if (drawWaypoints)
        {
			// create array of references to each child waypoint
			myTransform = transform;
            // Rebuilt on every gizmo draw, so changes to the children show in the editor without
            // entering play mode.
            wayPoints.Clear();
            for (int i = 0; i < myTransform.childCount; i++)
                wayPoints.Add(myTransform.GetChild(i));

            if (wayPoints != null && wayPoints.Count > 0)
            {
                for (int i = 0; i < wayPoints.Count; i++)
                {
                    if (wayPoints[i] != null)
                    {
                        // draw green sphere at each waypoint
                        Gizmos.color = Color.green;
                        Gizmos.DrawWireSphere(wayPoints[i].position, 0.3f);
                        // draw line between this waypoint and the next
                        if ((i != this.wayPoints.Count - 1) && (wayPoints[i + 1] != null) && (wayPoints.Count > 1))
						{
							// check if there is an obstruction in the way; if there is, draw the line red
							if (Physics.Linecast(wayPoints[i].position, wayPoints[i + 1].position))
							{
								// Any collider crossing the segment between the two waypoints
								// turns the line red.
								Gizmos.color = Color.red;
								Gizmos.DrawLine(wayPoints[i].position, wayPoints[i + 1].position);
							}
							else
							{
								Gizmos.color = Color.green;
								Gizmos.DrawLine(wayPoints[i].position, wayPoints[i + 1].position);
							}
						}
                    }
                }
            }
        }

    }
}
