/*
 * Dismounts the player. unMount moves the player to UnmountPosition and spawns a free animal
 * picked by the mount camera's activeAnimal: 1 or 2, with any other value spawning none. It
 * restores walking height, jump speed and human footsteps, drops a weapon, and switches off the
 * mount camera, the animal's headgear if it has any, the mounted animal object, this object and
 * the rocket canvas. Start must run first, because it finds the player and its components through
 * the main camera's CameraControl.
 */
using UnityEngine;

public class unMountDino : MonoBehaviour
{
	private GameObject playerObj;
	private Transform myTransform;
    public int weaponnumber;
    public GameObject mountCam;
    public GameObject UnmountPosition;
    public GameObject DinoSpawnPosition;
    public GameObject DinoToSpawn;
    public GameObject DinoToSpawn2;
    public GameObject rocketCanvas;
    public FPSRigidBodyWalker FPSWalkerComponent;
    public PlayerWeapons PlayerWeaponsComponent;
    private FPSPlayer FPSPlayerComponent;
    private Footsteps FPSPlayerFootsteps;
    public int newHeight;
    public int jumpSpeed;
    public AudioClip unMountSound;
    public AudioClip fullSound;
    public MountedAnimal mountanimal;
    public mountedAnimalBehaviour MountAnimBehavior;
    // Use this for initialization
    void Start()
    {
        myTransform = transform;
        playerObj = Camera.main.transform.GetComponent<CameraControl>().playerObj;
        FPSPlayerComponent = playerObj.GetComponent<FPSPlayer>();
        FPSWalkerComponent = FPSPlayerComponent.FPSWalkerComponent;
        PlayerWeaponsComponent = FPSPlayerComponent.PlayerWeaponsComponent;
        FPSPlayerFootsteps = playerObj.GetComponent<Footsteps>();
        mountCam = FPSPlayerComponent.mountCam;
        mountanimal = mountCam.GetComponent<MountedAnimal>();
    }

	public void unMount()
    {
		playerObj.transform.position = UnmountPosition.transform.position;
        if (mountanimal.activeAnimal == 1)
        {
            Instantiate(DinoToSpawn, DinoSpawnPosition.transform.position, DinoSpawnPosition.transform.rotation);
        }
        else if (mountanimal.activeAnimal == 2)
        {
            Instantiate(DinoToSpawn2, DinoSpawnPosition.transform.position, DinoSpawnPosition.transform.rotation);
        }
        // Height and jump speed are overwritten with this component's whole-number fields,
        // replacing whatever the mounted state used.
        FPSWalkerComponent.playerHeightMod = newHeight;
        FPSWalkerComponent.jumpSpeed = jumpSpeed;
        FPSPlayerFootsteps.SetHumanSteps();
        PlayerWeaponsComponent.DropWeapon(weaponnumber);
        if (unMountSound)
        {
            AudioSource.PlayClipAtPoint(unMountSound, myTransform.position, 0.75f);
        }
       
        FPSPlayerComponent.isMounting = false;
        // The camera is deactivated before the MountedAnimal lookup below, which still works
        // because GetComponent also finds components on inactive objects.
        mountCam.SetActive(false);
        // activeAnimal is used as an array index; MountedItem must have an entry at that index.
        MountAnimBehavior = mountCam.GetComponent<MountedAnimal>().MountedItem[mountanimal.activeAnimal].mountedAnimal;
        if (MountAnimBehavior.hasheadgear)
        {
            FPSPlayerComponent.headgear.SetActive(false);
        }
        // Deactivatemount hides every entry whose AnimalNumber equals activeAnimal, which need not
        // be the indexed entry used above.
        mountanimal.Deactivatemount();
        // Deactivating this object does not stop the call, so rocketCanvas is still switched off
        // afterwards.
        this.gameObject.SetActive(false);
        rocketCanvas.SetActive(false);
    }
}
