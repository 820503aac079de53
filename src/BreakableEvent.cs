using UnityEngine;
using EasyEditor;


/// <summary>
/// Stage swapper for a breakable object: breakableObjs counts remaining hits and each decrement
/// shows the next stage in breakableObjects, ending on the last element.
/// </summary>
public class BreakableEvent : MonoBehaviour {

	[Inspector(group="Needs a Sphere, Box or Mesh Collider Attached to this Game Obj")]
	[Comment("ammount of breakable objects subscribed")]
	[ReadOnly]
	public int breakableObjs;
	[SerializeField][ReadOnly]
	private int startingObjs;

	[ReadOnly]
	[SerializeField]
	private float percentageRemaining;
	[Inspector(group="Breakable Objects")]
	[Comment("The Breakable Objects array elements amount must match the amount of breakable objects referenced with this event, there is no need to fill all of them with a GameObject")]
	public GameObject[] breakableObjects;

	private Collider col;
	private Mesh mesh;

	[SerializeField]
	private Color colliderColor = Color.cyan;

	/// <summary>
	/// Setting the count drives the visuals: at 0 the last stage and this object are hidden;
	/// otherwise the stage for the new count is shown.
	/// </summary>
	public int BreakableObjs
	{
		get{ return breakableObjs; }
		set{ 
			breakableObjs = value;
			if (BreakableObjs == 0) {
				if (breakableObjects[breakableObjects.Length - 1]) {
					breakableObjects [breakableObjects.Length - 1].SetActive (false);
				}
				gameObject.SetActive (false);
			} 
			else {ManageBreakableObjs (breakableObjs);}
		}
	}



	void Start () {
		
		// The designer-set count is captured here, so the array must be sized to match it or
		// ManageBreakableObjs indexes outside it.
		startingObjs = breakableObjs;

		//this if is for triple checking if everything is set up correctly, if the amount of referenced breakable objs are the same as the amount of objects elements
		if (breakableObjects.Length != startingObjs) {
			Debug.LogError ("The number of referenced breakableObjs.cs does not match the number of breakableObjects for effects");
		}

		//here we iterate over all objects in array, to deactivate all of the breakable objs fields
		for (int i = 0; i < breakableObjects.Length; i++){
			if (breakableObjects [i]) {
				if (breakableObjects [i].activeSelf) {
					breakableObjects [i].SetActive (false);
				}
			}
		}
		//here we iterate to make only the first breakable obj active in array
		for (int i = 0; i < breakableObjects.Length; i++){
			if (breakableObjects [i]) {
				breakableObjects [i].SetActive (true);
				return;
			}
		}
	}

	/// <summary>
	/// Expects 1 &lt;= remaining &lt;= array length. For a length of 4 and remaining 3, element 0 is hidden and
	/// element 1 shown.
	/// </summary>
	void ManageBreakableObjs(int remaining)
	{
		if (breakableObjects [breakableObjects.Length - remaining - 1]) {  //here we do double checking on each breakableObject field whether there such object exists
			if (breakableObjects [breakableObjects.Length - remaining]) { //double checking
				breakableObjects [breakableObjects.Length - remaining - 1].SetActive (false); //here we substract one from the array length, deactivate the last breakable object and then subsequently activate the previous breakable object in the array
			}
		}

		// On the final remaining hit every stage is cleared before the last element is shown, so
		// no earlier stage stays visible.
		if (remaining == 1) {
			if (breakableObjects [breakableObjects.Length - 1]) { //double checking 
				for (int i = 0; i < breakableObjects.Length; i++) { //when the final object in the array is to be activited we activate the final object and disable all others
					if (breakableObjects [i]) { //triple checking
						if (breakableObjects [i].activeSelf) {
							breakableObjects [i].SetActive (false);
						}
					}
				}
				breakableObjects [breakableObjects.Length - 1].SetActive (true); //this activates the LAST object in the array
			}
		}

		if (breakableObjects [breakableObjects.Length - remaining]) {  //here we do double checking on each breakableObject field whether there such object exists
			breakableObjects [breakableObjects.Length - remaining].SetActive (true); //here we just activate the final object in the breakableObjects array after the ammount of breakable objects has been decreased
		}
	}


	/// <summary>
	/// The first collider found is cached in col, so with both a box and a sphere collider the
	/// sphere branch reads through the box's object, which works since GetComponent is called
	/// again.
	/// </summary>
	void OnDrawGizmos(){
		//this code is for drawing collider shapes in the inspector
		if (GetComponent<BoxCollider> ()) {
			if (!col) {
				col = GetComponent<BoxCollider> ();
			}
			Gizmos.color = colliderColor;
			Gizmos.DrawCube (transform.position, col.GetComponent<BoxCollider> ().size);
		}

		if (GetComponent<SphereCollider> ()) {
			if (!col) {
				col = GetComponent<SphereCollider> ();
			}
			Gizmos.color = colliderColor;
			Gizmos.DrawSphere (transform.position, col.GetComponent<SphereCollider> ().radius);
		}

		if (GetComponent<MeshCollider> ()) {
			// Needs a MeshFilter next to the MeshCollider; the mesh is cached after the first
			// draw.
			if (!mesh) {
				mesh = GetComponent<MeshFilter> ().mesh;
			}
			Gizmos.color = colliderColor;
			Gizmos.DrawWireMesh (mesh, transform.position, transform.rotation, transform.localScale);
		}
	}
}
