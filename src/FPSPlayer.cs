using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// The player's health, armour and hunger, damage and death, falls, the pause menu and bullet time.
/// Also hands out the player's other components to the scripts that ride or fight with the player.
/// </summary>
public class FPSPlayer : MonoBehaviour
{
    const float MaxHunger = 100f;

    [Header("Health")]
    public float hitPoints = 100f;
    public float MaximumHitPoints = 100f;
    [Tooltip("Regeneration stops at this many hit points")]
    public float maxRegenHealth = 100f;
    [Tooltip("Hit points regained each second while not starving")]
    public float healthRegenRate;
    [Tooltip("While true no damage is taken")]
    public bool invulnerable;

    [Header("Armour")]
    public float armorPoints;
    public float maxArmorPoints = 100f;

    [Header("Hunger")]
    [Tooltip("0 is a full stomach, 100 is starving")]
    [SerializeField]
    private float hungerPoints;
    [Tooltip("Seconds for hunger to rise by one point")]
    public float HungerInverval = 10f;
    [Tooltip("Hit points lost on each hunger tick while starving")]
    public float starvingDamage = 5f;

    [Header("Toughness tree sap")]
    public bool isToughTreeSap;
    [Tooltip("Percent of incoming damage removed while the sap works")]
    public float toughTreeDamageReduction;

    [Header("Falls and death")]
    public float fallDamage = 25f;
    [Tooltip("Real seconds between death and the reload of the island")]
    public float deathReloadDelay = 2f;

    [Header("Bullet time")]
    public bool allowBulletTime = true;
    [Range(0.05f, 1f)]
    public float bulletTimeScale = 0.3f;

    [Header("Sound")]
    public PlayerSpeaker playerSpeaker_ref;
    [Tooltip("PlayerSpeaker sfx index played when hurt; -1 plays nothing")]
    public int painSfx = -1;

    [Header("Player components")]
    public FPSRigidBodyWalker FPSWalkerComponent;
    public PlayerWeapons PlayerWeaponsComponent;
    public Ironsights IronsightsComponent;
    public InputControl InputComponent;
    public SmoothMouseLook MouseLookComponent;

    [Header("Mount")]
    public GameObject mountCanvas;
    public GameObject rocketCanvas;
    public GameObject mountCam;
    public GameObject headgear;
    public bool isMounting;

    private DatabaseComponents dataComps;
    private HpandHungerUI hpUI;
    private Vector3 spawnPoint;
    private float hungerTimer;
    private float regenTimer;
    private float bulletTimeEnd;
    private bool dead;
    private bool falling;
    private SimplePause simplePause;

    public float HitPoints
    {
        get { return hitPoints; }
        set
        {
            hitPoints = value;
            ShowHearts();
        }
    }

    public float ArmorPoints
    {
        get { return armorPoints; }
        set
        {
            armorPoints = value;
            SaveSystem.SetArmorPoints(armorPoints);
            if (hpUI)
            {
                hpUI.DisplayArmor(armorPoints);
            }
        }
    }

    public float HungerPoints
    {
        get { return hungerPoints; }
        set
        {
            bool wasStarving = Starving;
            hungerPoints = value;
            SaveSystem.SetHunger(hungerPoints);

            if (!wasStarving && Starving && playerSpeaker_ref && playerSpeaker_ref.hungerReachedZero)
            {
                playerSpeaker_ref.PlayUISfx(playerSpeaker_ref.hungerReachedZero);
            }
            if (hpUI)
            {
                hpUI.DisplayMeat(hungerPoints);
            }
            ShowHearts();
        }
    }

    bool Starving
    {
        get { return hungerPoints >= MaxHunger; }
    }

    void Awake()
    {
        // Set here, not in Start, because mounts and weapons copy them in their own Start.
        FPSWalkerComponent = GetComponent<FPSRigidBodyWalker>();
        InputComponent = GetComponent<InputControl>();
        PlayerWeaponsComponent = FindObjectOfType<PlayerWeapons>();
        IronsightsComponent = FindObjectOfType<Ironsights>();
        MouseLookComponent = FindObjectOfType<SmoothMouseLook>();
        if (!playerSpeaker_ref)
        {
            playerSpeaker_ref = GetComponentInChildren<PlayerSpeaker>();
        }

        // A reload after death or from the pause menu starts at the last checkpoint reached on
        // this island.
        if (SaveSystem.GetCheckpointStatus() == 1 && SaveSystem.GetCurrentLevelName() == SceneManager.GetActiveScene().name)
        {
            transform.position = SaveSystem.GetCurrentCheckpoint();
        }
        spawnPoint = transform.position;
    }

    void Start()
    {
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        simplePause = FindObjectOfType<SimplePause>();
        StartCoroutine(ShowHudCo());
    }

    /// <summary>
    /// Waits one frame so the HUD has found its icon rows in its own Start, then draws all three rows.
    /// Changes made before that (the save load in PlayerLeveling.Awake) show here.
    /// </summary>
    IEnumerator ShowHudCo()
    {
        yield return null;
        hpUI = dataComps.hpAndHungerUI_ref;
        if (!hpUI && GameObject.Find("GameplayCanvas"))
        {
            hpUI = GameObject.Find("GameplayCanvas").GetComponent<HpandHungerUI>();
        }
        if (hpUI)
        {
            hpUI.DisplayArmor(armorPoints);
            hpUI.DisplayMeat(hungerPoints);
            ShowHearts();
        }
    }

    void Update()
    {
        if (InputComponent.pausePress)
        {
            TogglePause();
        }
        if (dead)
        {
            return;
        }

        // Hunger rises one point per interval; once full, every interval hurts instead.
        hungerTimer += Time.deltaTime;
        if (hungerTimer >= HungerInverval)
        {
            hungerTimer = 0f;
            if (Starving)
            {
                Hurt(starvingDamage, "Starvation");
            }
            else
            {
                HungerPoints = Mathf.Min(hungerPoints + 1f, MaxHunger);
            }
        }

        // Regeneration ticks once a second up to maxRegenHealth.
        if (healthRegenRate > 0f && hitPoints < maxRegenHealth && !Starving)
        {
            regenTimer += Time.deltaTime;
            if (regenTimer >= 1f)
            {
                regenTimer = 0f;
                HitPoints = Mathf.Min(hitPoints + healthRegenRate, maxRegenHealth);
            }
        }
        else
        {
            regenTimer = 0f;
        }
    }

    /// <summary>
    /// The toughness sap removes its percentage first, then armour absorbs what it can and the rest
    /// comes off the hit points. attacker may be null; fireDamage marks dragon flames; instantDeath
    /// (lava) is not softened by the sap.
    /// </summary>
    public void ApplyDamage(float dmg, Transform attacker, bool fireDamage, bool instantDeath = false)
    {
        if (invulnerable || dead)
        {
            return;
        }
        if (isToughTreeSap && !instantDeath)
        {
            dmg -= dmg * Mathf.Clamp(toughTreeDamageReduction, 0f, 100f) / 100f;
        }
        if (armorPoints > 0f)
        {
            float absorbed = Mathf.Min(armorPoints, dmg);
            ArmorPoints = armorPoints - absorbed;
            dmg -= absorbed;
        }
        if (dmg > 0f)
        {
            Hurt(dmg, fireDamage ? "Fire" : (attacker ? attacker.name : "Unknown"));
        }
    }

    void Hurt(float dmg, string cause)
    {
        if (invulnerable || dead)
        {
            return;
        }
        if (painSfx >= 0)
        {
            playerSpeaker_ref.PlaySfx = painSfx;
        }
        HitPoints = Mathf.Max(hitPoints - dmg, 0f);
        if (hitPoints <= 0f)
        {
            StartCoroutine(DieCo(cause));
        }
    }

    /// <summary>
    /// Records the death for the analytics, fades out and reloads the island, which starts again at
    /// the last checkpoint.
    /// </summary>
    IEnumerator DieCo(string cause)
    {
        dead = true;

        DataBaseManager dataManager = dataComps.GetComponent<DataBaseManager>();
        if (dataManager)
        {
            dataManager.totalTimesDied++;
            dataManager.levelTimesDied++;
            dataManager.killedBy = cause;
            dataManager.UploadKilledByAnalytic();
            // Saved now, or the reload would read the old counters back.
            dataManager.SaveAnalytics();
        }
        if (dataComps.fallFader_ref)
        {
            dataComps.fallFader_ref.SetTrigger("FallFade");
        }

        yield return new WaitForSecondsRealtime(deathReloadDelay);
        Time.timeScale = 1f;
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// overMax lets the heal go past MaximumHitPoints; otherwise it stops there.
    /// </summary>
    public void HealPlayer(float amount, bool overMax)
    {
        HitPoints = overMax ? hitPoints + amount : Mathf.Min(hitPoints + amount, MaximumHitPoints);
    }

    public void BoostToughnessTreeSap(float duration)
    {
        StartCoroutine(ToughnessTreeSapCo(duration));
    }

    IEnumerator ToughnessTreeSapCo(float duration)
    {
        isToughTreeSap = true;
        yield return new WaitForSeconds(duration);
        isToughTreeSap = false;
    }

    /// <summary>
    /// Slows time for s real seconds when the setting allows it. Overlapping calls keep the slow
    /// motion until the last one ends; a pause in between keeps time stopped.
    /// </summary>
    public IEnumerator ActivateBulletTime(float s)
    {
        if (!allowBulletTime)
        {
            yield break;
        }
        bulletTimeEnd = Mathf.Max(bulletTimeEnd, Time.unscaledTime + s);
        if (!simplePause.isPaused)
        {
            Time.timeScale = bulletTimeScale;
        }
        yield return new WaitForSecondsRealtime(s);
        if (Time.unscaledTime >= bulletTimeEnd && !simplePause.isPaused)
        {
            Time.timeScale = 1f;
        }
    }

    /// <summary>
    /// Called by the death-fall zones: fades, takes fallDamage and, if still alive, puts the player
    /// back at the last checkpoint (or where the island started).
    /// </summary>
    public void PlayerFall()
    {
        if (!falling && !dead)
        {
            StartCoroutine(FallCo());
        }
    }

    IEnumerator FallCo()
    {
        falling = true;
        if (dataComps.fallFader_ref)
        {
            dataComps.fallFader_ref.SetTrigger("FallFade");
        }
        yield return new WaitForSeconds(0.75f);

        Hurt(fallDamage, "Fall");
        if (!dead)
        {
            transform.position = SaveSystem.GetCheckpointStatus() == 1 ? SaveSystem.GetCurrentCheckpoint() : spawnPoint;
            FPSWalkerComponent.RigidbodyComponent.velocity = Vector3.zero;
        }
        falling = false;
    }

    /// <summary>
    /// Opens or closes the pause menu; the scene's SimplePause stops time while it is open.
    /// </summary>
    public void TogglePause()
    {
        simplePause.TogglePause();
        if (dataComps.UIContainer_ref)
        {
            dataComps.UIContainer_ref.pausePanel.SetActive(simplePause.isPaused);
        }
    }

    void ShowHearts()
    {
        if (hpUI)
        {
            hpUI.DisplayHearts(hitPoints, Starving, MaximumHitPoints);
        }
    }
}
