/*
 * Drives the mounted animal's animation and camera feel from player input. Start caches the main
 * camera, pulls the walker, weapon, ironsight, input and mouse-look components from playerObj's
 * FPSPlayer, and sets clip wrap modes, layers and speeds. Each frame, a held move direction
 * jiggles the camera slightly and fades to idle. A jump press starts Shake, plays the fire sound
 * and spawns a ground effect. Otherwise idle fades in.
 */
using UnityEngine;
using System.Collections;

public class mountedAnimalBehaviour : MonoBehaviour {
    
	private FPSRigidBodyWalker FPSWalkerComponent;
	private PlayerWeapons PlayerWeaponsComponent;
	private Ironsights IronsightsComponent;
	private FPSPlayer FPSPlayerComponent;
	private InputControl InputComponent;
	private SmoothMouseLook MouseLookComponent;
	public bool isMounting;
    public bool hasheadgear;
	
	public GameObject playerObj;
    public Transform objectWithAnims;
    public float idleAnimSpeed = 1.0f;
    public float walkAnimSpeed = 1.0f;
    public float runAnimSpeed = 1f;
    public float shootAnimSpeed = 1.0f;

    public AudioClip firesnd;
    public float fireSndRandPitch = 0.7f;

    public float duration;
    public float magnitude;

    public Vector3 mainCamPos;
    public Transform mainCamTransform;

    public float kickUp = 7.0f;
    public float kickSide = 2.0f;

    public GameObject groundEffect;
    public Transform spawnPoint;
    public GameObject bounceDamageZone;
    public Quaternion kickRotation;
    public float kickUpAmt;
    public float kickSideAmt;
    public float randXkick;
    public float randYkick;

    // Use this for initialization
	void Start()
	{
        
        mainCamPos = Camera.main.transform.position;
        mainCamTransform = Camera.main.transform;
		FPSPlayerComponent = playerObj.GetComponent<FPSPlayer>();
		FPSWalkerComponent = FPSPlayerComponent.FPSWalkerComponent;
		IronsightsComponent = FPSPlayerComponent.IronsightsComponent;
		PlayerWeaponsComponent = FPSPlayerComponent.PlayerWeaponsComponent;
		InputComponent = FPSPlayerComponent.InputComponent;
		MouseLookComponent = FPSPlayerComponent.MouseLookComponent;

        if (objectWithAnims == null)
        {
            objectWithAnims = this.transform;
        }

        // Every clip loops by default, and only multiShot and pistolFire play once. Each named
        // clip must exist, because the indexer is used directly.
        objectWithAnims.GetComponent<Animation>().wrapMode = WrapMode.Loop;
        objectWithAnims.GetComponent<Animation>()["multiShot"].wrapMode = WrapMode.Once;

        // Layer -1 sits below the default layer 0, so clips on layer 0 take precedence over these
        // movement clips.
        objectWithAnims.GetComponent<Animation>()["idle"].layer = -1;
        objectWithAnims.GetComponent<Animation>()["moveForward"].layer = -1;
        objectWithAnims.GetComponent<Animation>()["runNoWeap"].layer = -1;

        objectWithAnims.GetComponent<Animation>()["moveForward"].speed = walkAnimSpeed;
        objectWithAnims.GetComponent<Animation>()["idle"].speed = idleAnimSpeed;
        objectWithAnims.GetComponent<Animation>()["multiShot"].speed = shootAnimSpeed;
        objectWithAnims.GetComponent<Animation>()["runNoWeap"].speed = runAnimSpeed;
        objectWithAnims.GetComponent<Animation>()["pistolFire"].wrapMode = WrapMode.Once;

        objectWithAnims.GetComponent<Animation>().Stop();
        isMounting = false;
	}
	
	// Update is called once per frame
	void Update () {

        if (InputComponent.leftHold || InputComponent.rightHold || InputComponent.forwardHold || InputComponent.backHold)
		{
            // Kick offsets are drawn within ±30% of the amounts. With kickSideAmt 2 and kickUpAmt
            // 7, that is ±0.6 and ±2.1 degrees.
            randXkick = Random.Range(-kickSideAmt * 0.3f, kickSideAmt * 0.3f);
            randYkick = Random.Range(-kickUpAmt * 0.3f, kickUpAmt * 0.3f);
            objectWithAnims.GetComponent<Animation>().CrossFade("idle");
            kickRotation = Quaternion.Euler(mainCamTransform.localRotation.eulerAngles - new Vector3(randYkick, randXkick, 0));
            // Slerp at 0.1 moves the camera a tenth of the way to the kicked angle each frame, so
            // the jiggle's strength depends on frame rate.
            mainCamTransform.localRotation = Quaternion.Slerp(mainCamTransform.localRotation, kickRotation, 0.1f);
		}
        else if (InputComponent.jumpPress)
		{
			// The jump press is checked only when no direction is held, and each press starts a
			// separate Shake coroutine.
			StartCoroutine(Shake ());
			this.gameObject.GetComponent<AudioSource>().clip= firesnd;
            this.gameObject.GetComponent<AudioSource>().pitch = Random.Range(fireSndRandPitch, 1.0f);
            // The volume scale of 0.9 divided by the source volume aims at an overall loudness
            // near 0.9; with a source volume of 0.5 the scale is 1.8.
            this.gameObject.GetComponent<AudioSource>().PlayOneShot(this.gameObject.GetComponent<AudioSource>().clip, 0.9f / this.gameObject.GetComponent<AudioSource>().volume);
            Transform groundFx = (Instantiate (groundEffect, spawnPoint.position, spawnPoint.rotation) as GameObject).transform;
            groundFx.parent = this.transform;
            
            
		} 
        
        else
        {
            objectWithAnims.GetComponent<Animation>().CrossFade("idle");
        }
		
	}
    public IEnumerator Shake()
    {

        float elapsed = 0.0f;


        // Shake runs one step per frame, enabling bounceDamageZone and kicking the camera until
        // the summed frame deltas reach duration, then turns the zone off.
        while (elapsed < duration)
        {

            elapsed += Time.deltaTime;

            bounceDamageZone.SetActive(true);
            randXkick = Random.Range(-kickSideAmt * 2.0f, kickSideAmt * 2.0f);
            // The vertical kick lies between 1.5 and 2 times kickUpAmt rather than around zero, so
            // each frame shifts the pitch the same way.
            randYkick = Random.Range(kickUpAmt * 1.5f, kickUpAmt * 2f);
            kickRotation = Quaternion.Euler(mainCamTransform.localRotation.eulerAngles - new Vector3(randYkick, randXkick, 0));
            mainCamTransform.localRotation = Quaternion.Slerp(mainCamTransform.localRotation, kickRotation, 0.1f);

            

            yield return null;
        }
        bounceDamageZone.SetActive(false);
    }

}
