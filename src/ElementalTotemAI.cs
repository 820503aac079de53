/*
 * Coordinates a group of child totems as one enemy. GetTotemRefs, run from Start, records each
 * child's Totem_AI, transform and starting position, and gives each child its index. The
 * TotemManager_state setter starts the Scouting or Command action together with a StateTimerCo,
 * whose flag blocks repeats until the timer ends and then reapplies the current state. The player
 * entering or leaving the trigger switches between those two states. TotemResize lowers the count
 * and slides surviving totems above the lost one into the freed places, and at zero the Destroy
 * state grants xp and deactivates the group.
 */
using UnityEngine;
using System.Collections;

public class ElementalTotemAI : MonoBehaviour {


    [Header("Xp to grant the player")]
    [SerializeField]
    private int xpToGrant;

    #region Scouting 

    [Header("Scouting State Variables")]
    [Range(1, 10)]
    [SerializeField]
    private float timebetweenScouts;

    /// <summary>
    /// True while a scouting timer runs; setting Scouting again during that time changes the state
    /// but starts nothing.
    /// </summary>
    [SerializeField]
    private bool scoutingTimer;

    #endregion

    #region Command

    [Range(3, 6)]
    [SerializeField]
    [Header("Command State Variables")]
    private float timebetweenCommands;

    [SerializeField]
    private bool commandTimer;

    #endregion

    #region Total

    [Header("Totems transform points")]
    [SerializeField]
    private Transform[] totem_T;

    [SerializeField]
    private Vector3[] initialTotemPos;

    #endregion

    #region Destroy

    [SerializeField]
    private GameObject destroyParticles;
    #endregion

    #region Range

    [SerializeField]
    private Color32 rangeColour;

    private SphereCollider triggerRangeCol;

    #endregion

    #region Totem Length Methods

    /// <summary>
    /// Overwritten with the child count by GetTotemRefs; dropping to zero or below through the
    /// property switches to Destroy.
    /// </summary>
    [SerializeField]
    private int totemLength;

    /// <summary>
    /// Child count at setup; TakeDownTotemsCo iterates up to it and skips inactive totems.
    /// </summary>
    private int initialTotemLength;

    public int TotemLength {
        get { return totemLength; }

        set {
            totemLength = value;

            if (totemLength <= 0) {

                TotemManager_state = TotemManagerState.Destroy;
            }
            
        }
    }

    #endregion

    public Totem_AI[] totemAi_ref;

    #region State

    public TotemManagerState totemManager_state;

    [EasyEditor.Inspector]
    public void GetTotemRefs() {

        // Every child must carry a Totem_AI, since SetChildrenIndexes reads it from each one.
        totemAi_ref = new Totem_AI[transform.childCount];
        totem_T = new Transform[transform.childCount];
        initialTotemPos = new Vector3[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {

            totemAi_ref[i] = transform.GetChild(i).GetComponent<Totem_AI>();

            totem_T[i] = transform.GetChild(i);

            // World positions at setup become the slots that surviving totems slide into.
            initialTotemPos[i] = transform.GetChild(i).position;   
        }

        totemLength = totemAi_ref.Length;

        initialTotemLength = totemAi_ref.Length;

        SetChildrenIndexes();
      
    }

    void Start() {

        GetTotemRefs();

        // Set through the property so the first scouting round and its timer start at once.
        TotemManager_state = TotemManagerState.Scouting;


    }

    public TotemManagerState TotemManager_state {

        get { return totemManager_state; }

        set {
            // Destroy is final, as Totem_AI keeps Die: a pending StateTimerCo or the player's
            // trigger can neither repeat it nor replace it before the group is switched off.
            if (totemManager_state == TotemManagerState.Destroy)
                return;
            totemManager_state = value;

            switch (totemManager_state) {

                case TotemManagerState.Command:

                    // The flag prevents a second timer and action while a Command round runs;
                    // StateTimerCo clears it and repeats the round if the state is still Command.
                    if (!commandTimer) {
                        commandTimer = true;
                        StartCoroutine(StateTimerCo(timebetweenCommands, TotemManagerState.Command));
                        StartCoroutine(Command());

                    }

                    break;

                case TotemManagerState.Scouting:

                    if (!scoutingTimer) {
                        scoutingTimer = true;
                        StartCoroutine(StateTimerCo(timebetweenScouts, TotemManagerState.Scouting));
                        StartCoroutine(Scouting());
                    }
                    break;

                case TotemManagerState.Destroy:
                    StartCoroutine(DestroyEnemyCo());

                    break;
            }
        }

    }

    /// <summary>
    /// Stop being stuck in an state making it so the states dont get stuck and allows changes
    /// </summary>
    /// <param name="time"> timer for the state</param>
    /// <param name="stateCaller">Enums</param>
    /// <returns></returns>
    IEnumerator StateTimerCo(float time, TotemManagerState stateCaller) {
        float realTime = 0;

        // Counts frame time; yield return 0 resumes on the next frame, like yield return null.
        while (time > realTime) {
            realTime += Time.deltaTime;

            yield return 0;
        }

        switch (stateCaller) {
            case TotemManagerState.Scouting:
                scoutingTimer = false;
                break;
            case TotemManagerState.Command:
                commandTimer = false;
                break;
        }

        // Reassigning the current state reruns the setter. With timebetweenCommands 4, a player
        // still inside after 4 s gets a new Command round, while a player who has left is in
        // Scouting, which starts only if its own timer is free.
        TotemManager_state = totemManager_state;
    }

    /// <summary>
    /// Switches between crazy rotation and Shooting,
    /// Activation of attack and invulnerability 
    /// </summary>
    /// <returns></returns>
    IEnumerator Scouting() {
        int random = 0;

        for (int i = 0; i < totemAi_ref.Length; i++) {

            // Integer Random.Range excludes the maximum, so each totem has an even chance of
            // switching to CrazyRotate, and a 0 leaves its state alone.
            random = Random.Range(0, 2);

            switch (random) {

                case 1:
                    totemAi_ref[i].Totem_state = TotemEnemyState.CrazyRotate;
                    break;

            }
        }

        yield return null;
    }
    /// <summary>
    /// Switches between crazy rotation and Shooting,
    /// Activation of attack from different totems
    /// </summary>
    /// <returns></returns>
    IEnumerator Command() {
        int random = 0;
        for (int i = 0; i < totemAi_ref.Length; i++) {

            // Values 0, 1 and 2 are equally likely: 0 makes the totem shoot, 1 sets crazy
            // rotation, and 2 leaves it as it is.
            random = Random.Range(0, 3);

            switch (random) {

                case 1:
                    totemAi_ref[i].Totem_state = TotemEnemyState.CrazyRotate;
                    break;
                case 0:
                    totemAi_ref[i].Totem_state = TotemEnemyState.Shoot;
                    break;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Dettection for player
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerEnter(Collider other) {

        if (other.gameObject.tag == "Player") {

            TotemManager_state = TotemManagerState.Command;
        }
    }
    /// <summary>
    /// player is no longer near ths object,
    /// pick random number to shoot, turn (crazy turn)
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerExit(Collider other) {

        if (other.gameObject.tag == "Player") {

            TotemManager_state = TotemManagerState.Scouting;
        }
    }

    #endregion

    /// <summary>
    /// Adjust how many children we have left , adjust position
    /// </summary>
    /// <param name="totemIndex"></param>
    public void TotemResize(int totemIndex) {

        // A count already at zero ignores further calls; the decrement goes through the property,
        // so losing the last totem puts the group into Destroy.
        if (TotemLength != 0)
        {
            print("Totem called to resize is" + totemIndex);
            TotemLength -= 1;

            // An index equal to the array length returns after the count drops, without moving any
            // totem.
            if (totemIndex == totemAi_ref.Length)
                return;

            StartCoroutine(TakeDownTotemsCo(totemIndex));
        }

    }

    #region Totems life 
    /// <summary>
    /// takes down the other totems after one dies.
    /// </summary>
    /// <param name="totemIndex"></param>
    /// <returns></returns>
    IEnumerator TakeDownTotemsCo(int totemIndex) {
        float timer = 1.5f;
		
		while (0<timer) {
            timer-=Time.deltaTime;
			
			// Only totems above the removed one move, each toward the slot of its index minus the
			// number of died totems below it. Example: with five totems and only totem 1 died,
			// totem 3 counts one fall and heads for initialTotemPos[2].
			for(int i= totemIndex + 1; i<initialTotemLength;i++){
				
                if (totem_T[i].gameObject.activeSelf){
					
                    int TotalFall = 0;
					
					for(int j = i - 1; j >= 0; j--){
						
                        if (totemAi_ref[j].diedOnce)
                            TotalFall++;
					}
				
					Vector3 newPos = initialTotemPos[i-TotalFall];
				
					// Steps up to 0.2 units per frame for the 1.5 seconds the loop runs.
					totem_T[i].position = Vector3.MoveTowards(totem_T[i].position, newPos, 0.2f);
				}
				
			}
			
			yield return 0;
		}
		
        


    }

    /// <summary>
    /// Destroy a totem, but grants xp
    /// </summary>
    /// <returns></returns>
    IEnumerator DestroyEnemyCo() {
        DatabaseComponents dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();

		dataComps.playerLev_ref.Xp+=xpToGrant;
		
        if (destroyParticles) {

            // Particles appear 2 units above the group's origin.
            Vector3 v = new Vector3(transform.position.x, transform.position.y + 2, transform.position.z);

            Instantiate(destroyParticles, v, Quaternion.identity);
        }

        yield return new WaitForSeconds(1f);

        // Deactivating keeps the group in the scene, and the coroutines running on it stop.
        gameObject.SetActive(false);
    }

    #endregion

    #region Index methods

    private void SetChildrenIndexes() {

        for (int i = 0; i < transform.childCount; i++) {

            transform.GetChild(i).GetComponent<Totem_AI>().childIndex = i;
        }

    }

    #endregion

    void OnDrawGizmos() {

        // Fetched on the first draw and cached; the sphere radius comes from this object's
        // SphereCollider.
        if (triggerRangeCol == null)
            triggerRangeCol = gameObject.GetComponent<SphereCollider>();

        Gizmos.color = rangeColour;
        Gizmos.DrawSphere(transform.position, triggerRangeCol.radius);
    }
}
