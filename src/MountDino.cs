/*
 * Lets the player mount a creature by touching this object. Start caches the player, walker,
 * footsteps, weapon and mount references, and OnCollisionEnter calls PickUpItem when the player
 * collides with it. If the player is not already mounting, PickUpItem changes height and jump
 * speed, turns on the mount camera and canvases, and grants the weapon at weaponNumber, freeing a
 * slot or topping up ammo as needed. It then sets isMounting, which stops any later pickup.
 */
using UnityEngine;

public class MountDino : MonoBehaviour
{
	private GameObject playerObj;
	private Transform myTransform;
	private FPSRigidBodyWalker FPSWalkerComponent;
	public PlayerWeapons PlayerWeaponsComponent;
	private FPSPlayer FPSPlayerComponent;
	private Footsteps FPSPlayerFootsteps;
	/// <summary>
	/// Index into the mount camera's MountedItem list, and the value given to activeAnimal.
	/// </summary>
	public int mountBeastNumber;
	
	
	private GameObject weaponObj;
	/// <summary>
	/// Index into PlayerWeapons.weaponOrder for the weapon this pickup grants; it is also passed to
	/// the unMountDino canvas.
	/// </summary>
	public int weaponNumber;
	private int weaponToDrop;
	public GameObject mountCam;
	public GameObject mountPosition;
	public GameObject mountCanvas;
	public GameObject rocketCanvas;

	
	[Header("FPSPlayer variables")]

	public bool regenerateHealth;
	public float maxRegenHealth;
	
	public Sprite painTexture;
	
	public AudioClip painLittle;
	public AudioClip painBig;
	public AudioClip die;
	public AudioClip jumpfx;
	
	
	public int newjumpspeed;
	public int newHeight;

	// Stuff from item pickup
	public float healthToAdd = 25.0f;
	
	public AudioClip pickupSound;
	public AudioClip fullSound;
	
	public bool removeOnUse = true;
	public bool headgear;
	
	public MountedAnimal mountedAnimal;
	public mountedAnimalBehaviour MountAnimBehavior;

	
	/// <summary>
	/// This must run before any collision, because PickUpItem reads every reference cached here.
	/// </summary>
	void Start ()
	{
		myTransform = transform;
		playerObj = Camera.main.transform.GetComponent<CameraControl>().playerObj;
		FPSPlayerComponent = playerObj.GetComponent<FPSPlayer>();
		mountCanvas = FPSPlayerComponent.mountCanvas;
		rocketCanvas = FPSPlayerComponent.rocketCanvas;
		FPSWalkerComponent = FPSPlayerComponent.FPSWalkerComponent;
		PlayerWeaponsComponent = Camera.main.transform.GetComponent<CameraControl>().weaponObj.GetComponent<PlayerWeapons>();
		weaponObj = PlayerWeaponsComponent.weaponOrder[weaponNumber];
		FPSPlayerFootsteps = playerObj.GetComponent<Footsteps>();
		mountCam = FPSPlayerComponent.mountCam;
		mountedAnimal = mountCam.GetComponent<MountedAnimal>();
		MountAnimBehavior = mountCam.GetComponent<MountedAnimal>().MountedItem[mountBeastNumber].mountedAnimal;
	}
	
	void PickUpItem ()
	{
		// This reads as (!isMounting) == true, so the body runs only when the player is not
		// already mounting.
		if (!FPSPlayerComponent.isMounting == true)
		{
			FPSWalkerComponent.playerHeightMod = newHeight;
			FPSWalkerComponent.jumpSpeed = newjumpspeed;
			FPSPlayerFootsteps.SetDinoSteps();
			mountCam.SetActive(true);
			mountedAnimal.activeAnimal = mountBeastNumber;
			mountedAnimal.Activatemount();
			mountCanvas.SetActive(true);
			mountCanvas.GetComponent<unMountDino>().weaponnumber = weaponNumber;
			rocketCanvas.SetActive(true);
		
			if (pickupSound)
			{
				AudioSource.PlayClipAtPoint (pickupSound, myTransform.position, 0.75f);
			}
			
			WeaponBehavior weaponBehaviorComponent = weaponObj.GetComponent<WeaponBehavior>();
			WeaponBehavior currWeaponBehaviorComponent = PlayerWeaponsComponent.CurrentWeaponBehaviorComponent;
			
			if (!weaponBehaviorComponent.haveWeapon) // If weapon isn't found, add it
			{
				// Full-inventory case: when totalWeapons equals maxWeapons and this weapon counts
				// toward it, a held weapon must be dropped or unmarked first.
				if (PlayerWeaponsComponent.totalWeapons == PlayerWeaponsComponent.maxWeapons && weaponBehaviorComponent.addsToTotalWeaps)
				{
					if (currWeaponBehaviorComponent.droppable)
					{
						// A real drop happens only when this pickup is consumed and neither weapon
						// has dropWillDupe set; otherwise the current weapon is just unmarked and
						// the dupe flag moves to the new weapon.
						if (removeOnUse && !weaponBehaviorComponent.dropWillDupe && !currWeaponBehaviorComponent.dropWillDupe)
						{
							PlayerWeaponsComponent.DropWeapon(PlayerWeaponsComponent.currentWeapon);
						}
						else
						{
							currWeaponBehaviorComponent.haveWeapon = false;
							currWeaponBehaviorComponent.dropWillDupe = false;
							weaponBehaviorComponent.dropWillDupe = true;
						}
					}
					else
					{
						// The current weapon can't be dropped, so this searches from it to the end
						// for a held droppable weapon and wraps to index 0 at the last slot. With
						// 5 slots, current 3 and only slot 1 qualifying, i=3 and i=4 fail, and the
						// inner loop picks 1. If nothing qualifies, weaponToDrop keeps its earlier
						// value.
						for (int i = PlayerWeaponsComponent.currentWeapon; i < PlayerWeaponsComponent.weaponOrder.Length; i++)
						{
							if (PlayerWeaponsComponent.weaponOrder[i].GetComponent<WeaponBehavior>().haveWeapon && PlayerWeaponsComponent.weaponOrder[i].GetComponent<WeaponBehavior>().droppable)
							{
								weaponToDrop = i;
								break;
							}
							else if (i == PlayerWeaponsComponent.weaponOrder.Length - 1)
							{
								for (int j = 0; j < PlayerWeaponsComponent.weaponOrder.Length; j++)
								{
									if (PlayerWeaponsComponent.weaponOrder[j].GetComponent<WeaponBehavior>().haveWeapon && PlayerWeaponsComponent.weaponOrder[j].GetComponent<WeaponBehavior>().droppable)
									{
										weaponToDrop = j;
										break;
									}
								}
							}
						}
						if (removeOnUse && !weaponBehaviorComponent.dropWillDupe)
						{
							PlayerWeaponsComponent.DropWeapon(weaponToDrop);
						}
						else
						{
							PlayerWeaponsComponent.weaponOrder[weaponToDrop].GetComponent<WeaponBehavior>().haveWeapon = false;
							PlayerWeaponsComponent.weaponOrder[weaponToDrop].GetComponent<WeaponBehavior>().dropWillDupe = false;
							weaponBehaviorComponent.dropWillDupe = true;
						}
					}
				}
				weaponBehaviorComponent.haveWeapon = true; // Add the weapon
				// dropWillDupe is set when the pickup stays in the world and cleared when it is
				// consumed.
				if (!removeOnUse)
				{
					weaponBehaviorComponent.dropWillDupe = true;
				}
				else
				{
					weaponBehaviorComponent.dropWillDupe = false;
				}
				
				// The coroutine is started on PlayerWeapons rather than here, so it keeps running
				// after this object is destroyed below.
				PlayerWeaponsComponent.StartCoroutine(PlayerWeaponsComponent.SelectWeapon(weaponBehaviorComponent.weaponNumber, false, false));
				PlayerWeaponsComponent.UpdateTotalWeapons();
			}
			else if (weaponBehaviorComponent.ammo < weaponBehaviorComponent.maxAmmo && removeOnUse && weaponBehaviorComponent.meleeSwingDelay == 0) // If there is one already, add the ammo to it
			{
				// Adds one clip, capped at maxAmmo. With ammo 20, clip 30 and max 40, the sum is
				// 50 > 40, so ammo becomes 40.
				if (weaponBehaviorComponent.ammo + weaponBehaviorComponent.bulletsPerClip > weaponBehaviorComponent.maxAmmo)
				{
					weaponBehaviorComponent.ammo = weaponBehaviorComponent.maxAmmo;
				}
				else
				{
					weaponBehaviorComponent.ammo += weaponBehaviorComponent.bulletsPerClip;
				}
			}
			else // Or else don't pick it up
			{
				if (fullSound)
				{
					AudioSource.PlayClipAtPoint (fullSound, myTransform.position, 0.75f);
				}
			}
			
			if (headgear ==true)
			{
				FPSPlayerComponent.headgear.SetActive(true);
				MountAnimBehavior.hasheadgear = true;
				
				
			}
			// Destroy takes effect after this frame, so the isMounting assignment below still
			// runs.
			if (removeOnUse)
			{
				Destroy(gameObject);
			}
			
		}
		// This is set even when the body was skipped, so a second touch changes nothing.
		FPSPlayerComponent.isMounting = true;
		
		
	}
	
	void OnCollisionEnter (Collision C)
	{
		// Only the cached player object triggers mounting; other colliders are ignored.
		if (C.transform == playerObj.transform)
		{
			PickUpItem();
		}
	}
}
