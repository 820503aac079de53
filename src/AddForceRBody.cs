using UnityEngine;

public class AddForceRBody : MonoBehaviour {
    public float thrustback;
    public float thrustup;
	 public Rigidbody rb;
    public bool shouldIthrow = true;
	// Use this for initialization
    void OnEnable()
    {
        rb = gameObject.GetComponent<Rigidbody>();
    }
	void Start () {
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {
        // Pushes once along the camera's forward and up axes on the first physics step;
        // shouldIthrow stays false afterwards, so re-enabling does not push again unless it is set
        // true.
        if (shouldIthrow)
            rb.AddForce(Camera.main.transform.forward * thrustback + Camera.main.transform.up * thrustup);
        shouldIthrow = false;
	}
}
