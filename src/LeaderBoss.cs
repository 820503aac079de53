/*
 * Runs a four-phase boss fight based on the fraction of starting health the sibling AI's damage
 * component still has. Start hides the effect objects and all phase minions, records the starting
 * hit points, then launches one coroutine that checks health once per second. Each time a
 * threshold is crossed, that coroutine activates the phase's minions with a spawn effect at each
 * one. Each wave then gets a watcher coroutine that keeps damageReduced (phases 2 and 3) or immune
 * (phase 4) set, with the matching effect shown, until none of that wave is left active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class LeaderBoss : MonoBehaviour {
   
    private AI AIComponent;
    /// <summary>
    /// Hit points captured once in Start; every threshold check divides the current hit points by
    /// this value.
    /// </summary>
    private float InitialHP;

    [EasyEditor.Inspector]
    [Tooltip("Enemies spawned when starting phase 2" )]
    public GameObject[] phase2Enemies;
    [EasyEditor.Inspector]
    [Tooltip("Enemies spawned when starting phase 3" )]
    public GameObject[] phase3Enemies;
    [EasyEditor.Inspector]
    [Tooltip("Enemies spawned when starting phase 4" )]
    public GameObject[] phase4Enemies;
    
	public GameObject resistantFX;
    public GameObject immuneFX;
	public GameObject spawnFX;

    [Tooltip("If health gets lower than this fraction, the boss starts phase 2")]
    [Range(0, 1)] public float phase2Threshold = 0.75f;
    [Tooltip("If health gets lower than this fraction, the boss starts phase 3")]
    [Range(0, 1)] public float phase3Threshold = 0.50f;
    [Tooltip("If health gets lower than this fraction, the boss starts phase 4")]
    [Range(0, 1)] public float phase4Threshold = 0.25f;
    [Tooltip("Damage received while its minions are alive" )]
    [Range(0, 1)] public float damageFactor = 0.25f;
    
    
    public bool damageReduced;
    public bool immune;
    

    /// <summary>
    /// One cached 0.1 second wait shared by the three watcher coroutines, so they poll ten times a
    /// second without allocating a new wait on each pass.
    /// </summary>
    private WaitForSeconds delay = new WaitForSeconds(0.1f);
    void Start () 
    {
        AIComponent = GetComponent<AI>();
        InitialHP = AIComponent.CharacterDamageComponent.hitPoints;
        resistantFX.SetActive(false);
        immuneFX.SetActive(false);
        for(int i=0;i<phase2Enemies.Length;i++){
          if(phase2Enemies[i].activeSelf){
            phase2Enemies[i].SetActive(false);
          }
        }
        for(int i=0;i<phase3Enemies.Length;i++){
          if(phase3Enemies[i].activeSelf){
            phase3Enemies[i].SetActive(false);
          }
        }
        for(int i=0;i<phase4Enemies.Length;i++){
          if(phase4Enemies[i].activeSelf){
            phase4Enemies[i].SetActive(false);
          }
        }
        StartCoroutine(CheckThreshold());
	}
  /// <summary>
  /// Phases advance strictly in order 2, 3, 4, and each wait loop starts only after the previous
  /// wave has spawned. For example, with 1000 starting HP, 740 HP gives 0.74, which is at or below
  /// 0.75, so phase 2 spawns. If one hit drops health to 200 before the next check, the phase 3 and
  /// 4 loops also exit at once and all three waves spawn in the same frame.
  /// </summary>
  IEnumerator CheckThreshold()
  {
    while (AIComponent.CharacterDamageComponent.hitPoints / InitialHP > phase2Threshold)
    {
      yield return new WaitForSeconds(1);
    }
    for(int i=0;i<phase2Enemies.Length;i++){
      phase2Enemies[i].SetActive(true);
	  // Each minion gets its own copy of spawnFX at its position, using the prefab's rotation, and
	  // the copy is explicitly activated.
	  GameObject spawnEffect;
	  spawnEffect = Instantiate(spawnFX, phase2Enemies[i].transform.position, spawnFX.transform.rotation) as GameObject; 
	  spawnEffect.SetActive(true);
    }   
    StartCoroutine(Phase2DamageReduction());

    while (AIComponent.CharacterDamageComponent.hitPoints / InitialHP > phase3Threshold)
    {
      yield return new WaitForSeconds(1);
    }
    for(int i=0;i<phase3Enemies.Length;i++){
      phase3Enemies[i].SetActive(true);
	  GameObject spawnEffect;
	  spawnEffect = Instantiate(spawnFX, phase3Enemies[i].transform.position, spawnFX.transform.rotation) as GameObject; 
	  spawnEffect.SetActive(true);
    }   
    StartCoroutine(Phase3DamageReduction());
    
    while (AIComponent.CharacterDamageComponent.hitPoints / InitialHP > phase4Threshold)
    {
      yield return new WaitForSeconds(1);
    }
    for(int i=0;i<phase4Enemies.Length;i++){
      phase4Enemies[i].SetActive(true);
	  GameObject spawnEffect;
	  spawnEffect = Instantiate(spawnFX, phase4Enemies[i].transform.position, spawnFX.transform.rotation) as GameObject; 
	  spawnEffect.SetActive(true);

    }
    StartCoroutine(Phase4Immunity());
  }

 
  IEnumerator Phase2DamageReduction()
  {
    // The loop body always runs once, so the flag and resistance effect stay on for at least one
    // 0.1 second tick even if the array is empty or every minion is already gone.
    bool phase2alive = true;
    while (phase2alive)
    {
      phase2alive = false;
      damageReduced = true;
      resistantFX.SetActive(true);
      for(int i=0;i<phase2Enemies.Length;i++){
        // A destroyed minion tests false here, so destroyed and deactivated minions both count as
        // dead.
        if(phase2Enemies[i] && phase2Enemies[i].activeSelf){
          phase2alive = true;
        }
      }
      yield return delay;
    }
    damageReduced = false;
    resistantFX.SetActive(false);
  }

  IEnumerator Phase3DamageReduction()
  {
    bool phase3alive = true;
    while (phase3alive)
    {
      phase3alive = false;
      damageReduced = true;
      resistantFX.SetActive(true);
      for(int i=0;i<phase3Enemies.Length;i++){
        if(phase3Enemies[i] && phase3Enemies[i].activeSelf){
          phase3alive = true;
        }
      }
      yield return delay;
    }
    damageReduced = false;
    resistantFX.SetActive(false);
  }

    /// <summary>
    /// Same watcher pattern as the damage-reduction phases, but it drives the immune flag and
    /// immuneFX instead.
    /// </summary>
    IEnumerator Phase4Immunity()
    {
        bool phase4alive = true;
        while (phase4alive)
        {
            phase4alive = false;
            immune = true;
            immuneFX.SetActive(true);
            for(int i=0;i<phase4Enemies.Length;i++){
                if(phase4Enemies[i] && phase4Enemies[i].activeSelf){
                phase4alive = true;
                }
            }
            yield return delay;
        }
        immune = false;
        immuneFX.SetActive(false);
    }
}
