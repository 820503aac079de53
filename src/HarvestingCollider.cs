using UnityEngine;

/// <summary>
/// Hit receiver on a child collider that passes damage on to the nearest HarvestUnit above it.
/// </summary>
public class HarvestingCollider : MonoBehaviour
{

    [SerializeField]
    HarvestUnit harvUnit_ref;


    public void SubstractHP(int damage)
    {
        harvUnit_ref.HP -= damage;
    }


    void Start()
    {
        // Walks up the parents until one has a HarvestUnit, starting from the direct parent; with
        // no such ancestor t.parent becomes null and this throws.
        Transform t = transform; 
        // loop till we find the component in the parent objects. 
        while(harvUnit_ref == null)
        {
            // if the parent doesnt have the component,
            if(t.parent.GetComponent<HarvestUnit>() == null)
            {
                // make the next parent in line.
                t = t.parent;
            }
            else
            {
                harvUnit_ref = t.parent.GetComponent<HarvestUnit>();
                return;
            }
        }
    }
}
