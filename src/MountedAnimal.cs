/*
 * Holds a list of mountable-animal entries, each pairing a behaviour, a GameObject and a number.
 * Activating or deactivating switches on or off the GameObject of every entry whose number equals
 * activeAnimal.
 */
using UnityEngine;

public class MountedAnimal : MonoBehaviour
{
     public int activeAnimal; 
    [System.Serializable]
   
        public class MountedStuff
     {          
        public mountedAnimalBehaviour mountedAnimal;

        public GameObject mountanimal;
         public int AnimalNumber;

       

     }

    public MountedStuff[] MountedItem;

    /// <summary>
    /// Entries are matched by AnimalNumber, not by array position, so several entries sharing a
    /// number are all shown together.
    /// </summary>
    public void Activatemount()
     {
         for (int i = 0; i < MountedItem.Length; i++)
         {
             if (MountedItem[i].AnimalNumber == activeAnimal)
             {
                 MountedItem[i].mountanimal.SetActive(true);
             }           
         }
     }
     
     public void Deactivatemount()
     {
         for (int i = 0; i < MountedItem.Length; i++)
         {
             if (MountedItem[i].AnimalNumber == activeAnimal)
             {
                 MountedItem[i].mountanimal.SetActive(false);
             }
         }
     }
	
	// Update is called once per frame
	void Update ()
	{
	}
}
