using UnityEngine;
using System.Collections;
using UnityEngine.Audio;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// One totem under an ElementalTotemAI parent. It shows its element's child, turns toward the
/// player and shoots missiles, and can spin for a while. On death it asks the parent to resize.
/// </summary>
public class Totem_AI : MonoBehaviour {


    ElementalTotemAI elementalTotemAI_ref;
    [EasyEditor.ReadOnly]
    public int childIndex;

    [Header("Health points")]
    [SerializeField]
    float hp;


    [Header("Totem State")]
    [SerializeField]
    [EasyEditor.ReadOnly]
    TotemEnemyState totem_state;
    

    public TotemElement totemElement;

    [Header("Crazy Rotate state Variables")]
    [SerializeField]
    int crazyRotateTime;
    [EasyEditor.ReadOnly]
    bool isCrazyRotate;
    [SerializeField]
    float rotateSpeed;
    [EasyEditor.ReadOnly]
    int randomDirection;

    [Header("Shooting elemental missile  Variables")]
    //Missile prefab that will be used
    public ElementalMissileclass[] elementalMissileclass;

    [System.Serializable]
    public class ElementalMissileclass
    {
        [SerializeField]
        public string totemElementName;
        [SerializeField]
        public TotemElement totemElementtype;
        /// <summary>
        /// elementIndex is both a child index of this totem and the element index passed to the
        /// missile.
        /// </summary>
        public int elementIndex;
    }
    public GameObject missilePrefab;


    [Space(15)]
    [SerializeField]
    [Header("Destroy particles with gold cubes")]
    GameObject destroyParticles;

    [SerializeField]
    Transform shootingPoint;
    [SerializeField]
    GameObject shootParticle;
   
    
    GameObject m;
    Transform player;
    DatabaseComponents dataComps;
    public bool diedOnce;
    [SerializeField]
    int totemElementalchild;

    AudioMixer mixer;
    [SerializeField]
    [Range(0.1f,1.4f)]
    float shootTimer = 0.7f;

    [SerializeField]
    public GameObject CBTprefab;

    RectTransform cbtRect;
    Transform dmgCanvas_T;
    int dmgCanvasCounter;
    List<GameObject> cbtList = new List<GameObject>();


    void Awake() {
        
        //find dataBase
        if(dataComps == null)
            dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        //asign player
        player = dataComps.player_ref.gameObject.transform;
  
        //asign elemental totem ai
        elementalTotemAI_ref = transform.parent.gameObject.transform.GetComponent<ElementalTotemAI>();

      
        //loads the type of elemental shooting AFTER the total quantity has been asigned
        //ifelse cycle
        for (int i = 0; i < elementalMissileclass.Length; i++)
        {
            if (totemElement != elementalMissileclass[i].totemElementtype)
            {
                if(gameObject.transform.GetChild(elementalMissileclass[i].elementIndex).gameObject.name != "TotemShooting" )
                gameObject.transform.GetChild(elementalMissileclass[i].elementIndex).gameObject.SetActive(false);
            }
            else
            {
                totemElementalchild = elementalMissileclass[i].elementIndex;
                gameObject.transform.GetChild(elementalMissileclass[i].elementIndex).gameObject.SetActive(true);
            }
        }
    }

    public float Hp {
        get
        {
            return hp;
        }
        set
        {
            hp = value;

            //Change to Die state
            if (hp <= 0)
            {
                // Dropping to zero or below goes through Totem_state, so the death handling runs.
                Totem_state = TotemEnemyState.Die;
            }
        }
    }

    /// <summary>
    /// Any assignment reruns the current state's behaviour, even when the value is unchanged. After
    /// Die, new values are dropped, but the Die case runs again.
    /// </summary>
    public TotemEnemyState Totem_state {
        get {
            return totem_state;
        }
        set {
            //keep the die state once it has been reached
            if (totem_state == TotemEnemyState.Die) {
            }
            else
                //set totem_state value
                //Continuing the rest of the function if the totem´s state is not died
                totem_state = value;
            switch (totem_state) {
                case TotemEnemyState.CrazyRotate:
                    CrazyRotate();
                    break;

                case TotemEnemyState.Shoot:
                    Aim();
                    break;

                case TotemEnemyState.Die:
                    //Declared destroyed particles to know if they have been instantiated a second time, causing a bug in game
                    
                        if (!diedOnce)
                        {   

                            //instantiate partiles
                            if (destroyParticles)
                            {
                                Instantiate(destroyParticles, transform.position, Quaternion.identity);
                            }
                            CallDie();
                        }
                    break;
            }
        }
    }




    //starts aiming at the player and shooting
    [EasyEditor.Inspector]
    public void Aim() {
       
           
        // Turning and shooting run in parallel, and the missile is launched while the totem is
        // still turning.
        StartCoroutine(AimPlayer());
        StartCoroutine(ShootMissileCo());
    }


    //rotates totem around based on player position
    IEnumerator AimPlayer() {
        dataComps.audioHandler_ref.PlayerSpotted();
        float timer = 0.0f;
        // The turn lasts 1.5 seconds of frame time.
        while (timer < 1.5f) {
            timer+= Time.deltaTime;
            Vector3 lookPos = player.transform.position - transform.position;
            // Flattening y keeps the totem upright, so only its yaw follows the player.
            lookPos.y = 0.0f;
            Quaternion rotation = Quaternion.LookRotation(lookPos);
            // A factor of deltaTime * 20 closes about a third of the remaining angle per frame at
            // 60 fps.
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 20.0f);
            yield return null;
        }
    }

    //Timed Bit in only shoot state
    IEnumerator ShootMissileCo() {

        yield return new WaitForSeconds(shootTimer);

        //checks the element of the totem
        for (int i = 0; i < elementalMissileclass.Length; i++)
        {
            // Every entry whose type matches fires its own missile.
            if (elementalMissileclass[i].totemElementtype == totemElement)
            {

                //this allows our totem to also shoot the element it is assigned. In this script totemElement==ElementalMissileClass_totemElementype[i]
                //declare missile
                GameObject bullet = null;

                //instantiate the missile prefab
                bullet = Instantiate(missilePrefab, shootingPoint.position, Quaternion.identity) as GameObject;
                //set elemental missile parameters
                bullet.gameObject.GetComponent<ElementalMissile>().StartMissile(player.position, shootingPoint, elementalMissileclass[i].elementIndex);


                //instantiate shoot particle
                if (shootParticle && shootParticle.GetComponent<AudioSource>())
                {
                   
                        //access shoot particle
                        shootParticle.SetActive(true);
      

                        //access unity mixer through dataComponent
                        if (!mixer)
                        {
                            mixer = dataComps.audioHandler_ref.mixer;
                        }

                        //assign the enemies output for particle
                        shootParticle.GetComponent<AudioSource>().outputAudioMixerGroup = mixer.FindMatchingGroups("Enemies")[0];
                    
                }
                StopCoroutine(ShootMissileCo());
            }
        }

    }


    //Initiates crazy spinning state
    [EasyEditor.Inspector]
    public void CrazyRotate() {

        
        isCrazyRotate = true;

        //initiate random direction
        
            if (UnityEngine.Random.Range(0, 10) > 5)
            {
                randomDirection = 1;
            }
            else randomDirection = -1;


        //if totem active, start rottate coroutine
        if (gameObject.activeSelf)
        {
            StartCoroutine(CrazyRotateCo());
            StartCoroutine(CrazyRotateTimerCo());

        }

    }

    /// <summary>
    /// Each step waits at least 0.01 s and then starts a new coroutine for the next step; the chain
    /// ends once isCrazyRotate is false.
    /// </summary>
    IEnumerator CrazyRotateCo() {

        //wait a moment before the next rotation step
        yield return new WaitForSeconds(0.01f);

        transform.Rotate(Vector3.up * (float)randomDirection * rotateSpeed * Time.deltaTime);

        if(isCrazyRotate)
            StartCoroutine(CrazyRotateCo());
        yield return null;
    }

    IEnumerator CrazyRotateTimerCo() {
        // The spinning ends after crazyRotateTime seconds; CrazyRotateCo sees the cleared flag on
        // its next step.
        yield return new WaitForSeconds(crazyRotateTime);
        isCrazyRotate = false;
    }

    //call Die and initiate all resizing aspect of the totem
    public void CallDie() {
        // The death handling runs once: resize through the parent, hide the element child, and
        // stop aiming, shooting and spinning.
        if (!diedOnce)
        {
            diedOnce = true;
            elementalTotemAI_ref.TotemResize(childIndex);
            gameObject.transform.GetChild(totemElementalchild).gameObject.SetActive(false);
            StopAllCoroutines();
        }
    }

    /// <summary>
    /// Same pooling as in ShardEnemy: reuse the first inactive damage text or add a new one; the
    /// list never shrinks.
    /// </summary>
    public void InitCBT(string text)
    {
        if (CBTprefab)
        {
            dmgCanvasCounter = 0;
            //create a new CBT since we don´t have any in our list
            if (cbtList.Count == 0)
            {
                ////instantiate, foun component and reset local variables
                GameObject newCbt = Instantiate(CBTprefab);
                cbtList.Add(newCbt);
                newCbt.SetActive(true);
                cbtRect = newCbt.GetComponent<RectTransform>();
                // DamageCanvas is looked up only when the first entry is created.
                dmgCanvas_T = transform.FindChild("DamageCanvas").GetComponent<Transform>();
                newCbt.transform.SetParent(dmgCanvas_T);
                // Local values are reset after parenting, since SetParent keeps world position.
                cbtRect.transform.localPosition = CBTprefab.transform.localPosition;
                cbtRect.transform.localScale = CBTprefab.transform.localScale;
                cbtRect.transform.localRotation = CBTprefab.transform.localRotation;
                newCbt.GetComponent<Text>().text = text;
                return;
            }

            for (int i = 0; i < cbtList.Count; i++)
            {
                dmgCanvasCounter++;
                //found one CBT avaliable, lets take it
                if (!cbtList[i].activeSelf)
                {
                    //instantiate, found component and reset local variables
                    cbtList[i].SetActive(true);
                    cbtRect = cbtList[i].GetComponent<RectTransform>();
                    cbtList[i].transform.SetParent(dmgCanvas_T);
                    cbtRect.transform.localPosition = CBTprefab.transform.localPosition;
                    cbtRect.transform.localScale = CBTprefab.transform.localScale;
                    cbtRect.transform.localRotation = CBTprefab.transform.localRotation;
                    cbtList[i].GetComponent<Text>().text = text;

                    //i found one, break out 
                    return;
                }
            }

            //oh no, we reached the total list and cant found one avaliable, lets create a new one
            if (dmgCanvasCounter == cbtList.Count)
            {
                //instantiate, foun component and reset local variables
                GameObject newCbt = Instantiate(CBTprefab);
                cbtList.Add(newCbt);
                newCbt.SetActive(true);
                cbtRect = newCbt.GetComponent<RectTransform>();
                newCbt.transform.SetParent(dmgCanvas_T);
                cbtRect.transform.localPosition = CBTprefab.transform.localPosition;
                cbtRect.transform.localScale = CBTprefab.transform.localScale;
                cbtRect.transform.localRotation = CBTprefab.transform.localRotation;
                newCbt.GetComponent<Text>().text = text;
            }
        }

    }


}
