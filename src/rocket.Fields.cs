using UnityEngine;

// The fields of rocket used by its other part (rocket.cs): the explosion spawned at the hit point
// and the scorch mark left on the hit object.
public partial class rocket : MonoBehaviour
{
    public GameObject detonator;
    public GameObject scorchMark;
}
