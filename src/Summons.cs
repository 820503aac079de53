/*
 * Defines a ScriptableObject asset that describes one summon: its prefab, its spawn effects with
 * their delays, and a cooldown used when uniqueSummon is not Default.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName ="New Summon",menuName ="Summon", order = 1)]
public class Summons : ScriptableObject {

    [Header("Identity")]
    public string name;

    public int id;
    public UniqueSummon uniqueSummon;

    [Header("The summon actual prefab")]
    public GameObject Prefab;

    public GameObject initialSpawnEffect;

    public GameObject spawningSculpture;

    /// <summary>
    /// UnitSummoner waits this long before the final effect appears, then waits prefabSpawnTimer
    /// more before the unit appears.
    /// </summary>
    public float finalSpawnEffectTimer;

    public GameObject finalSpawnEffect;

    public float prefabSpawnTimer;

    [Header("if it will have a spawn cooldown for unique summons")]
    public float spawnCooldown;
}
