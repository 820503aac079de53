using UnityEngine;


//This script should be used with an item inside a chest
//When player picks up the item, a new monster is summoned
public class MonsterItemTrap : MonoBehaviour
{
    /// <summary>
    /// Null slots are skipped both when hiding and when showing.
    /// </summary>
    [Tooltip("NPC objects to deactivate on level load and activate when player picks up this item.")]
    public GameObject[] npcsToTrigger;

    private void Start()
    {
        for (var i = 0; i < npcsToTrigger.Length;i++){
            if(npcsToTrigger[i]){
                npcsToTrigger[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows every assigned NPC. It can run any number of times, because activating an active
    /// object changes nothing.
    /// </summary>
    private void ActivateObject()
    {
        for (var i = 0; i < npcsToTrigger.Length;i++){
            if(npcsToTrigger[i]){
                npcsToTrigger[i].SetActive(true);
            }
        }
    }
}
