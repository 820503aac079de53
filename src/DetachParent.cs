/*
 * On start, moves this object to the scene root by unparenting it.
 */
using UnityEngine;

public class DetachParent : MonoBehaviour
{
    void Start()
    {
        this.transform.parent = null;
    }
}
