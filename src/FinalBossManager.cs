/*
 * Runs the final boss encounter as a state machine over finalBossState, which Update checks every
 * frame. The Start state counts broken destroyables and beaten totems, and once all are done the
 * flow goes through throne destruction, up to three boss stages and a defeat cutscene to the
 * ending. Each state starts its coroutine once, guarded by a bool. StartBossState moves to the
 * next state after the cached timeForStageChange delay. The saved final boss stage decides whether
 * a load plays the intro or resumes at stage 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using EasyEditor;

public class FinalBossManager : MonoBehaviour
{
    /// <summary>
    /// Current phase of the fight, which Update acts on each frame and the coroutines advance. It
    /// is public so HazardsFinalBossActivator can limit its hazards to Stage1 through Stage3.
    /// </summary>
    [Inspector(group = "State")]
    public FinalBossState finalBossState;

    /// <summary>
    /// Set when the Start goal is met, so StartBossState(0) is launched only once.
    /// </summary>
    bool startOnce;

    /// <summary>
    /// Recounted from zero on each frame of the Start state: destroyables that no longer exist plus
    /// totems in the Destroy state.
    /// </summary>
    int destroyed;

    #region INTROCUTSCENE
    [SerializeField]
    [Inspector(group = "Intro Cut Scene")]
    private GameObject IntroCamera;
    [SerializeField]
    private GameObject skippableIntroUI;
    [SerializeField]
    private bool canIntroBeSkipped;
    /// <summary>
    /// Set by the end of the cutscene or by SkipIntro; it gates skip input and all of the hint
    /// banner logic.
    /// </summary>
    bool introFinished;
    #endregion

    #region DESTROYCASTLE
    [SerializeField]
    [Inspector(group = "Destroy Throne Room")]
    [Header("Shards Dragons or other Enemies NON POOLED")]
    private GameObject[] destroyables;
    /// <summary>
    /// Target for destroyed, the sum of both array lengths; for example, 4 destroyables and 2
    /// totems give 6.
    /// </summary>
    private int objsToDestroy;
    [Header("Totems to defeat")]
    [SerializeField]
    private ElementalTotemAI[] totemsToBeat;
    [SerializeField]
    [Header("Static Throne")]
    private GameObject[] staticThroneObjsToDisable;
    [SerializeField]
    [Header("Destructible Throne")]
    private GameObject destroyableThrone;
    [SerializeField]
    private GameObject staticBossToDisappear;
    [SerializeField]
    private GameObject firstBossDisappear_p;
    /// <summary>
    /// DestroyThrone uses these delays in order: bossDisappearTime, then shakingTime, then half of
    /// shakingTime, then throneCrackTime.
    /// </summary>
    [SerializeField]
    private float shakingTime;
    [SerializeField]
    private float bossDisappearTime;
    [SerializeField]
    private float throneCrackTime;
    [SerializeField]
    private AudioClip bossGreetsPlayerSfx;
    #endregion

    [Header("Hint Banner")]
    [SerializeField]
    private float bannerTimer;
    /// <summary>
    /// Seconds counted since the intro ended; when the count reaches bannerTimer, the hint banner
    /// is allowed to show.
    /// </summary>
    float bannerTimerCached;
    [SerializeField]
    private Animator triggersBannerAnim;
    [SerializeField]
    private string bannerDisappearTrigger;
    [SerializeField]
    private Text crystalsLeft;
    /// <summary>
    /// bannerCountOnce is set when the timer runs out, and displayHintBanner is set on the next
    /// frame, when the banner first shows.
    /// </summary>
    bool displayHintBanner;
    bool bannerCountOnce;

    bool destroyOnce;

    #region STAGEONE
    [Inspector(group = "Stage 1")]
    [SerializeField]
    bool hasStageOne;
    /// <summary>
    /// Flags for the 75%, 50% and 25% hit point thresholds of the stage 1 boss, set only in that
    /// order.
    /// </summary>
    bool[] stageOneHpActions;
    /// <summary>
    /// The current stage 1 boss, replaced by a new instance each time it teleports; the stage ends
    /// when this reference is destroyed.
    /// </summary>
    GameObject stage1FinalBoss;
    bool hasBoss1Spawned;
    [SerializeField]
    GameObject finalBossAppearStage1_p;
    bool doOnceStageOne;
    [SerializeField]
    float waitForBossSpawn;
    WaitForSeconds waitBossSpawnTime;
    [SerializeField]
    Transform finalBossSpawnPositionStage1;
    [SerializeField]
    GameObject finalBossSpawnPrefabStage1;
    [SerializeField]
    AudioClip finalBossSpawnSFXStage1;
    bool stage1Once;
    bool completedStage1; 
    #endregion

    #region Hazards
    [SerializeField]
    GameObject disperseParticles;
    [SerializeField]
    List<GameObject> hazards = new List<GameObject>();
    bool hazardsSpawning;
    [SerializeField]
    float hazardsActivationRate;
    WaitForSeconds hazardsWait;
    [SerializeField]
    IntRange hazardsAmmountToActivate;
    /// <summary>
    /// Hazards still waiting to be turned on; each hit point threshold adds to it and
    /// HazardsActivationCo counts it down.
    /// </summary>
    int hazardsToActivateOnOneGo;
    int hazardIndex;
    [SerializeField]
    GameObject[] cardinalPoints;
    int randomCardinalPoint;
    #endregion

    #region STAGETWO
    [Inspector(group = "Stage 2")]
    [SerializeField]
    bool hasStageTwo;
    [SerializeField]
    GameObject finalBossAppearStage2_p;
    [SerializeField]
    Transform finalBossSpawnPositionStage2;
    [SerializeField]
    GameObject finalBossSpawnPrefabStage2;
    [SerializeField]
    AudioClip finalBossSpawnSFXStage2;
    bool stage2Once;
    bool completedStage2;
    /// <summary>The stage 2 or 3 boss spawned by StageBossCo; its stage is done once it is gone.</summary>
    GameObject stageFinalBoss;
    bool hasStageBossSpawned;
    #endregion

    #region STAGETHREE
    [Inspector(group = "Stage 3")]
    [SerializeField]
    bool hasStageThree;
    [SerializeField]
    GameObject finalBossAppearStage3_p;
    [SerializeField]
    Transform finalBossSpawnPositionStage3;
    [SerializeField]
    GameObject finalBossSpawnPrefabStage3;
    [SerializeField]
    AudioClip finalBossSpawnSFXStage3;
    bool stage3Once;
    bool completedStage3;
    #endregion

    #region DEFEATED
    [Inspector(group = "Defeated")]
    [SerializeField]
    GameObject finalfullMoonCamera;
    [SerializeField]
    GameObject[] completedObj;
    bool defeatedOnce;
    #endregion

    #region END
    bool endingOnce;
    #endregion

    /// <summary>
    /// Also sets how long the stage 1 boss stays hidden during a teleport.
    /// </summary>
    [SerializeField]
    float timeForStageChange = 5f;
    WaitForSeconds timeForStageChangeW;

    [Header("Full Moon Camera")]
    [SerializeField]
    Transform camStartingPoint;
    [SerializeField]
    Transform camTarget;
    [SerializeField]
    float fullMoonAnimSpeed;
    /// <summary>
    /// Once true, Update orbits finalfullMoonCamera around camTarget on each frame.
    /// </summary>
    bool fullMoon;
    WaitForSeconds waitOneSecond;

    DataBaseManager dataManager;
    DatabaseComponents dataComps;
    CameraShake camShake_ref;

    AudioSource audioS;

    void Start()
    {
        InitializeScript();
    }

    #region INTROCUTSCENE
    /// <summary>
    /// Lasts about 30.25 seconds. After 1.5 s it switches to the intro camera and hides the player
    /// and HUD, after 28 s more it fades, and 0.75 s later it restores everything. The fade is left
    /// out if introFinished is already set.
    /// </summary>
    IEnumerator IntroCutsceneCo()
    {
        yield return new WaitForSeconds(1.5f);
        IntroCamera.SetActive(true);
        dataComps.player_ref.gameObject.SetActive(false);
        // The toggled object is the hotbar's grandparent, both here and in SkipIntro and
        // DefeatedCutSceneCo.
        dataComps.hotbarItems_ref.transform.parent.transform.parent.gameObject.SetActive(false);
        dataComps.hpAndHungerUI_ref.gameObject.SetActive(false);
        dataComps.playerWeapons_ref.gameObject.SetActive(false);
        yield return new WaitForSeconds(28f);
        if(!introFinished)
            dataComps.fallFader_ref.SetTrigger("FallFade");
        yield return new WaitForSeconds(.75f);
        dataComps.hpAndHungerUI_ref.gameObject.SetActive(true);
        dataComps.playerWeapons_ref.gameObject.SetActive(true);
        dataComps.hotbarItems_ref.transform.parent.transform.parent.gameObject.SetActive(true);
        IntroCamera.SetActive(false);
        dataComps.player_ref.gameObject.SetActive(true);
        skippableIntroUI.SetActive(false);
        introFinished = true;
    }

    /// <summary>
    /// Stops IntroCutsceneCo, which is started by name so that it can be stopped by name.
    /// </summary>
    IEnumerator SkipIntro()
    {
        // Set before the wait, so Update's skip check, which needs !introFinished, cannot start a
        // second SkipIntro from another press during the fade.
        introFinished = true;
        StopCoroutine("IntroCutsceneCo");
        dataComps.fallFader_ref.SetTrigger("FallFade");
        // The player and HUD come back one second after the fade trigger.
        yield return new WaitForSeconds(1);
        dataComps.hpAndHungerUI_ref.gameObject.SetActive(true);
        dataComps.hotbarItems_ref.transform.parent.transform.parent.gameObject.SetActive(true);
        IntroCamera.SetActive(false);
        dataComps.player_ref.gameObject.SetActive(true);
        dataComps.playerWeapons_ref.gameObject.SetActive(true);
        skippableIntroUI.SetActive(false);
        introFinished = true;
    }
    #endregion

    void Update()
    {
        switch (finalBossState)
        {
            case FinalBossState.Start:

                if(!introFinished && canIntroBeSkipped)
                {
                    if(Input.GetButtonDown("Fire")||Input.GetButtonDown("Use"))
                    {
                        StartCoroutine(SkipIntro());
                    }
                }

                // Destroyed Unity objects compare as false, so a broken shard or a killed enemy
                // counts as destroyed.
                destroyed = 0;
                for (int i = 0; i < destroyables.Length; i++)
                {
                    if (!destroyables[i])
                    {
                        destroyed++;
                    }
                }

                // A totem counts only while its object still exists and its state is Destroy.
                for (int i = 0; i < totemsToBeat.Length; i++)
                {
                    if (totemsToBeat[i])
                    {
                        if (totemsToBeat[i].GetComponent<ElementalTotemAI>().totemManager_state == TotemManagerState.Destroy)
                        {
                            destroyed++;
                        }
                    }
                }

                // With no destroyables or totems, objsToDestroy is 0, so this fires on the first
                // frame.
                if (!startOnce && destroyed >= objsToDestroy)
                {
                    startOnce = true;
                    StartCoroutine(StartBossState(0));
                    if (triggersBannerAnim.gameObject.activeSelf)
                    {
                        triggersBannerAnim.SetTrigger(bannerDisappearTrigger);
                    }
                }

                if (introFinished)
                {
                    if (triggersBannerAnim.gameObject.activeSelf && crystalsLeft)
                    {
                        // For example, three of six done shows "3/6".
                        crystalsLeft.text = destroyed.ToString() + "/" + objsToDestroy.ToString();
                    }
                    // The banner is hidden while the inventory is not in WepSlots; once it is back
                    // in WepSlots, the banner returns if displayHintBanner was set.
                    if (triggersBannerAnim.gameObject.activeSelf && dataComps.inv_ref.InvState != InventoryState.WepSlots)
                    {
                        triggersBannerAnim.gameObject.SetActive(false);
                    }
                    else if (displayHintBanner)
                    {
                        triggersBannerAnim.gameObject.SetActive(true);
                    }

                    // Timer path: bannerTimerCached grows until it reaches bannerTimer, for
                    // example 10 s after the intro ends, which sets bannerCountOnce; the next
                    // frame sets displayHintBanner and shows the banner.
                    if (displayHintBanner == false && bannerCountOnce == true)
                    {
                        displayHintBanner = true;
                        triggersBannerAnim.gameObject.SetActive(true);
                    }
                    else
                    {
                        if (bannerCountOnce == false)
                        {
                            bannerTimerCached += Time.deltaTime;
                        }
                        if (bannerCountOnce == false && bannerTimerCached >= bannerTimer)
                        {
                            bannerCountOnce = true;
                        }
                    }
                }
            break;

            case FinalBossState.DestroyThrone:
                if (triggersBannerAnim.gameObject.activeSelf)
                {
                    triggersBannerAnim.gameObject.SetActive(false);
                }
                // destroyOnce keeps the throne sequence to a single run, however many frames this
                // state lasts.
                if (!destroyOnce)
                {
                    destroyOnce = true;
                    StartCoroutine(DestroyThrone());
                }

                if(displayHintBanner && dataComps.inv_ref.invState == InventoryState.WepSlots && !triggersBannerAnim.gameObject.activeSelf)
                {
                    triggersBannerAnim.gameObject.SetActive(true);
                    displayHintBanner = false;
                }

            break;

            case FinalBossState.Stage1:

                if(hasStageOne && !stage1Once)
                {
                    stage1Once = true;
                    StartCoroutine(StageOneCo());
                }

                // Skipping sets Stage2 at once with no wait, and Stage2 in turn skips to Stage3 if
                // it is absent.
                if(!hasStageOne)
                {
                    finalBossState = FinalBossState.Stage2; //Skip stage
                }

                // stage1FinalBoss is inactive while it teleports, so the thresholds are not
                // checked during the respawn delay, and a blow past two fires only the first.
                if (stage1FinalBoss && stage1FinalBoss.activeSelf)
                {
                    // With initialHitPoints 200, this fires at 150 or less. Each threshold adds a
                    // hazard wave, hides and respawns the boss, and starts HazardsActivationCo
                    // only if none is running; a running chain picks up the added count.
                    if (!stageOneHpActions[0] && (stage1FinalBoss.GetComponent<CharacterDamage>().initialHitPoints * .75f >= stage1FinalBoss.GetComponent<CharacterDamage>().hitPoints))
                    {
                        stageOneHpActions[0] = true;
                        hazardsToActivateOnOneGo += hazardsAmmountToActivate.GetInt();
                        StartCoroutine(RespawnOnAnotherPointCo());
                        if (!hazardsSpawning)
                            StartCoroutine(HazardsActivationCo());
                    }
                    else if (stageOneHpActions[0] && (!stageOneHpActions[1]) && (stage1FinalBoss.GetComponent<CharacterDamage>().initialHitPoints * .5f >= stage1FinalBoss.GetComponent<CharacterDamage>().hitPoints))
                    {
                        stageOneHpActions[1] = true;
                        hazardsToActivateOnOneGo += hazardsAmmountToActivate.GetInt();
                        StartCoroutine(RespawnOnAnotherPointCo());
                        if (!hazardsSpawning)
                            StartCoroutine(HazardsActivationCo());
                    }
                    else if (stageOneHpActions[1] && (!stageOneHpActions[2]) && (stage1FinalBoss.GetComponent<CharacterDamage>().initialHitPoints * .25f >= stage1FinalBoss.GetComponent<CharacterDamage>().hitPoints))
                    {
                        stageOneHpActions[2] = true;
                        hazardsToActivateOnOneGo += hazardsAmmountToActivate.GetInt();
                        StartCoroutine(RespawnOnAnotherPointCo());
                        if (!hazardsSpawning)
                            StartCoroutine(HazardsActivationCo());
                    }
                }

                // During a teleport the boss is only deactivated, so the reference stays live and
                // the stage cannot end mid-teleport; hasBoss1Spawned stops the stage from ending
                // before the first spawn.
                if (hasStageOne && !stage1FinalBoss && !completedStage1 && hasBoss1Spawned)
                {
                    completedStage1 = true;
                    StartCoroutine(StartBossState(2));
                }

            break;

            case FinalBossState.Stage2:

            if (!hasStageTwo)
            {
                finalBossState = FinalBossState.Stage3; //Skip stage
            }

            if (hasStageTwo && !stage2Once)
            {
                stage2Once = true;
                StartCoroutine(StageBossCo(finalBossAppearStage2_p, finalBossSpawnSFXStage2, finalBossSpawnPrefabStage2, finalBossSpawnPositionStage2));
            }

            // The stage ends once the spawned boss is destroyed, leading to Stage3 or Defeated
            // after the stage change delay.
            if (hasStageTwo && !stageFinalBoss && hasStageBossSpawned && !completedStage2)
            {
                completedStage2 = true;
                StartCoroutine(StartBossState(3));
            }

            break;

            case FinalBossState.Stage3:

                if (!hasStageThree)
                {
                    finalBossState = FinalBossState.Defeated; //Skip stage
                }

                if (hasStageThree && !stage3Once)
                {
                    stage3Once = true;
                    StartCoroutine(StageBossCo(finalBossAppearStage3_p, finalBossSpawnSFXStage3, finalBossSpawnPrefabStage3, finalBossSpawnPositionStage3));
                }

                // The last stage's boss being destroyed leads to Defeated after the stage change
                // delay.
                if (hasStageThree && !stageFinalBoss && hasStageBossSpawned && !completedStage3)
                {
                    completedStage3 = true;
                    StartCoroutine(StartBossState(4));
                }

            break;

            case FinalBossState.Defeated:
                // Turns on each assigned completedObj and starts the cutscene, both once.
                if (!defeatedOnce)
                {
                    for (int i = 0; i < completedObj.Length; i++)
                    {
                        if (completedObj[i])
                        {
                            completedObj[i].SetActive(true);
                        }
                    }
                    defeatedOnce = true;
                    StartCoroutine(DefeatedCutSceneCo());
                }
                if (fullMoon)
                {
                    // Calling LookAt before RotateAround on each frame keeps the camera facing
                    // camTarget as it orbits. fullMoonAnimSpeed is in degrees per second about
                    // world up, so 10 gives 100 degrees before Ending.
                    finalfullMoonCamera.transform.LookAt(camTarget.position);
                    finalfullMoonCamera.transform.RotateAround(camTarget.position, Vector3.up, fullMoonAnimSpeed * Time.deltaTime);

                }

            break;

            case FinalBossState.Ending:
                if (!endingOnce)
                {
                    endingOnce = true;
                    StartCoroutine(GotoEndGameStateCo());
                }
            break;
        }
    }

    #region BOSSSTATES
    /// <summary>
    /// Maps bossNum to the next state: 0 to DestroyThrone, 1 to Stage1, 2 to Stage2 or Defeated, 3
    /// to Stage3 or Defeated, and 4 to Defeated, each after timeForStageChangeW; 5 goes to Ending
    /// at once.
    /// </summary>
    IEnumerator StartBossState(int bossNum)
    {
        switch (bossNum)
        {
            case 0:
                yield return timeForStageChangeW;
                finalBossState = FinalBossState.DestroyThrone;
            break;
            case 1:
                yield return timeForStageChangeW;
                finalBossState = FinalBossState.Stage1;
            break;
            case 2:
                if (hasStageTwo)
                {
                    yield return timeForStageChangeW;
                    finalBossState = FinalBossState.Stage2;
                }
                else
                {
                    yield return timeForStageChangeW;
                    finalBossState = FinalBossState.Defeated;
                }
            break;
            case 3:
                if (hasStageThree)
                {
                    yield return timeForStageChangeW;
                    finalBossState = FinalBossState.Stage3;
                }
                else
                {
                    yield return timeForStageChangeW;
                    finalBossState = FinalBossState.Defeated;
                }
            break;
            case 4:
                yield return timeForStageChangeW;
                finalBossState = FinalBossState.Defeated;
            break;
            case 5:
                finalBossState = FinalBossState.Ending;
            break;
        }
        yield return null;
    }

    IEnumerator DestroyThrone()
    {
        // Saved first, so a reload resumes at stage 1 through StartAtCertainStage instead of
        // replaying the Start state.
        SaveSystem.SetFinalBossStage(1);
        firstBossDisappear_p.SetActive(true);
        
        // Example timeline with bossDisappearTime 2, shakingTime 3, throneCrackTime 1 and
        // waitForBossSpawn 4: the boss is hidden at 2 s, shakes come at 5 s and 6.5 s, the throne
        // is swapped at 7.5 s, and the greeting and StartBossState(1) come at 11.5 s, with Stage1
        // following after timeForStageChange.
        yield return new WaitForSeconds(bossDisappearTime);
        staticBossToDisappear.SetActive(false);
        
        yield return new WaitForSeconds(shakingTime);
        camShake_ref.Shake(2.5f);
        yield return new WaitForSeconds(shakingTime / 2f);
        camShake_ref.Shake(2.5f);

        yield return new WaitForSeconds(throneCrackTime);
        for (int i = 0; i < staticThroneObjsToDisable.Length; i++)
        {
            if (staticThroneObjsToDisable[i])
            {
                staticThroneObjsToDisable[i].SetActive(false);
            }
        }
        destroyableThrone.SetActive(true);

        yield return waitBossSpawnTime;

        StartCoroutine(StartBossState(1));
        //audio sfx
        audioS.PlayOneShot(bossGreetsPlayerSfx, 1f);
    }

    IEnumerator GotoEndGameStateCo()
    {
        yield return new WaitForSeconds(1f);

        // The run is over: back on the main menu, Continue starts new game plus.
        SaveSystem.SetGameCompleted(true);
        // If this run was a new game plus, it is also recorded as completed.
        if (SaveSystem.GetNewGamePlusStarted())
        {
            SaveSystem.SetNewGamePlusCompleted();
        }
        SaveSystem.SetFirstTime(true);

        // If dataManager has been lost, it is looked up again through the Database-tagged object
        // before the end scene loads.
        if (!dataManager)
        {
            dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
            dataManager = dataComps.GetComponent<DataBaseManager>();
        }

        if (dataManager)
        {
            dataManager.LoadEndGameScene();
        }
    }

    IEnumerator StageOneCo()
    {
        // One frame passes before the appear effect turns on. The boss spawns 1.5 s after that,
        // and hasBoss1Spawned is set 1 s later, so Update cannot treat the stage as done before
        // the boss exists.
        yield return null;

        finalBossAppearStage1_p.SetActive(true);
        if (finalBossSpawnSFXStage1)
        {
            audioS.PlayOneShot(finalBossSpawnSFXStage1, 1f);
        }
        yield return new WaitForSeconds(1.5f);
        stage1FinalBoss = Instantiate(finalBossSpawnPrefabStage1, finalBossSpawnPositionStage1.position, Quaternion.identity) as GameObject;
        yield return new WaitForSeconds(1f);
        hasBoss1Spawned = true;
    }

    /// <summary>
    /// Spawns the stage 2 or 3 boss as StageOneCo does the first one.
    /// </summary>
    IEnumerator StageBossCo(GameObject appear_p, AudioClip spawnSFX, GameObject bossPrefab, Transform spawnPosition)
    {
        // Cleared before the first yield, so in the frame stage 3 starts, Update does not see
        // stage 2's true flag while stageFinalBoss is still null.
        hasStageBossSpawned = false;
        yield return null;

        appear_p.SetActive(true);
        if (spawnSFX)
        {
            audioS.PlayOneShot(spawnSFX, 1f);
        }
        yield return new WaitForSeconds(1.5f);
        stageFinalBoss = Instantiate(bossPrefab, spawnPosition.position, Quaternion.identity) as GameObject;
        yield return new WaitForSeconds(1f);
        hasStageBossSpawned = true;
    }

    IEnumerator RespawnOnAnotherPointCo()
    {
        // Random.Range with ints excludes the upper bound, so the index runs from 0 to
        // cardinalPoints.Length - 1.
        randomCardinalPoint = UnityEngine.Random.Range(0, cardinalPoints.Length);

        // The particles appear 2 units above the boss with its rotation, and then the boss is
        // hidden.
        Instantiate(disperseParticles,
            new UnityEngine.Vector3(stage1FinalBoss.transform.position.x, stage1FinalBoss.transform.position.y + 2f, stage1FinalBoss.transform.position.z),
            stage1FinalBoss.transform.rotation);
        stage1FinalBoss.SetActive(false);

        // The boss stays gone for timeForStageChange; then its point lights up, and one second
        // later the new boss spawns there.
        yield return timeForStageChangeW;

        cardinalPoints[randomCardinalPoint].SetActive(true);
        yield return waitOneSecond;
        // Since the flags are set in order, exactly one of these three holds. The new boss starts
        // at the threshold just crossed: with initialHitPoints 200, the second threshold gives
        // 100.
        if (stageOneHpActions[0] && !stageOneHpActions[1] && !stageOneHpActions[2])
        {

            stage1FinalBoss = Instantiate(finalBossSpawnPrefabStage1, cardinalPoints[randomCardinalPoint].transform.position, Quaternion.identity) as GameObject;
            stage1FinalBoss.GetComponent<CharacterDamage>().hitPoints = stage1FinalBoss.GetComponent<CharacterDamage>().initialHitPoints * .75f;
        }

        if (stageOneHpActions[1] && stageOneHpActions[0] && !stageOneHpActions[2])
        {

            stage1FinalBoss = Instantiate(finalBossSpawnPrefabStage1, cardinalPoints[randomCardinalPoint].transform.position, Quaternion.identity) as GameObject;
            stage1FinalBoss.GetComponent<CharacterDamage>().hitPoints = stage1FinalBoss.GetComponent<CharacterDamage>().initialHitPoints *.5f;
        }

        if (stageOneHpActions[2] && stageOneHpActions[0] && stageOneHpActions[1])
        {
            stage1FinalBoss = Instantiate(finalBossSpawnPrefabStage1, cardinalPoints[randomCardinalPoint].transform.position, Quaternion.identity) as GameObject;
            stage1FinalBoss.GetComponent<CharacterDamage>().hitPoints = stage1FinalBoss.GetComponent<CharacterDamage>().initialHitPoints * .25f;
        }
    }

    /// <summary>
    /// Runs again after each hazardsWait, counting hazardsToActivateOnOneGo down. Each pass turns
    /// on one hazard and takes it off the list, so no hazard is turned on twice. A wave that comes
    /// while one runs adds its count to it.
    /// </summary>
    IEnumerator HazardsActivationCo()
    {
        // When the count reaches 0, the last run in the chain clears hazardsSpawning, which lets
        // Update start a new chain at the next threshold.
        if (hazardsToActivateOnOneGo>0)
        {
            if (hazards.Count > 1)
            {
                // The index is picked before the wait. With an empty list, hazardIndex keeps its
                // old value, and the Count check below skips the activation but still uses up one
                // count.
                hazardIndex = UnityEngine.Random.Range(0, hazards.Count);
            }
            if (hazards.Count == 1)
            {
                hazardIndex = 0;
            }

            hazardsSpawning = true;

            // With a count of 3 and hazardsActivationRate 2, hazards turn on at 2, 4 and 6 s.
            yield return hazardsWait;
            if (hazards.Count > 0 && hazards[hazardIndex])
            {
                hazards[hazardIndex].SetActive(true);
                hazards.Remove(hazards[hazardIndex]);
            }

            hazardsToActivateOnOneGo--;
            StartCoroutine(HazardsActivationCo());
        }
        else
        {
            hazardsSpawning = false;
            yield return null;
        }
    }

    #endregion

    /// <summary>
    /// Caches the database components, the camera shake and the audio source, and builds the reused
    /// WaitForSeconds objects from the inspector times before choosing the starting stage.
    /// </summary>
    void InitializeScript()
    {
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        dataManager = dataComps.GetComponent<DataBaseManager>();
        camShake_ref = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraShake>();

        audioS = GetComponent<AudioSource>();

        timeForStageChangeW = new WaitForSeconds(timeForStageChange);

        objsToDestroy = destroyables.Length + totemsToBeat.Length;

        waitBossSpawnTime = new WaitForSeconds(waitForBossSpawn);

        hazardsWait = new WaitForSeconds(hazardsActivationRate);

        waitOneSecond = new WaitForSeconds(1f);

        stageOneHpActions = new bool[3];
        for (int i = 0; i < stageOneHpActions.Length; i++)
        {
            stageOneHpActions[i] = false;
        }


        // An intro that has not been seen becomes skippable only after SkipIntrotimer's 40 s,
        // which also saves it as seen; a seen intro can be skipped at once.
        if(!canIntroBeSkipped)
        {
            if(SaveSystem.GetFinalBossIntro())
            {
                canIntroBeSkipped = true;
            }


            if(!SaveSystem.GetFinalBossIntro())
            {
                StartCoroutine(SkipIntrotimer());
            }

        }

        StartCoroutine(StartAtCertainStage(SaveSystem.GetFinalBossStage()));
    }

    IEnumerator SkipIntrotimer()
    {
        yield return new WaitForSeconds(40f);
        canIntroBeSkipped = true;
        SaveSystem.SetFinalBossIntro(true);
    }

    IEnumerator StartAtCertainStage(int stageStart)
    {
        // Any saved stage above 0 skips the intro and hides the static throne, as DestroyThrone
        // would have done.
        if(stageStart != 0)
        {
            StartCoroutine(SkipIntro());
            for (int i = 0; i < staticThroneObjsToDisable.Length; i++)
            {
                if (staticThroneObjsToDisable[i])
                {
                    staticThroneObjsToDisable[i].SetActive(false);
                }
            }
        }

        switch (stageStart)
        {
            case 0: //Start
                StartCoroutine("IntroCutsceneCo");
                break;



            // Resuming at stage 1 hides the static boss and destroyables and goes straight to
            // Stage1 after 5 s, passing over the Start and DestroyThrone states; other saved
            // values leave finalBossState as it was.
            case 1:
                staticBossToDisappear.SetActive(false);
                for (int i = 0; i < destroyables.Length; i++)
                {
                    if (destroyables[i].activeSelf)
                    {
                        destroyables[i].SetActive(false);
                    }
                }
                for (int i = 0; i < destroyables.Length; i++)
                {
                    if (destroyables[i].activeSelf)
                    {
                        destroyables[i].SetActive(false);
                    }
                }
                yield return new WaitForSeconds(5f);
                finalBossState = FinalBossState.Stage1;
                
                audioS.PlayOneShot(bossGreetsPlayerSfx, 1f);
                break;
        }
    }

    IEnumerator DefeatedCutSceneCo()
    {
        // Fades and hides the player, HUD, body and pooling manager. After 15 s it fades again to
        // the full moon camera placed at camStartingPoint, and 10 s later it moves to Ending.
        dataComps.fallFader_ref.SetTrigger("FallFade");
        dataComps.player_ref.gameObject.SetActive(false);
        dataComps.hotbarItems_ref.transform.parent.transform.parent.gameObject.SetActive(false);
        dataComps.hpAndHungerUI_ref.gameObject.SetActive(false);
        dataComps.playerWeapons_ref.gameObject.SetActive(false);
        dataComps.visibleBody_ref.SetActive(false);
        dataComps.objPoolingManager_ref.gameObject.SetActive(false);
        yield return new WaitForSeconds(15);
        fullMoon = true;
        dataComps.fallFader_ref.SetTrigger("FallFade");
        finalfullMoonCamera.SetActive(true);
        finalfullMoonCamera.transform.position = camStartingPoint.transform.position;
        yield return new WaitForSeconds(10);
        finalBossState = FinalBossState.Ending;
    }
}
