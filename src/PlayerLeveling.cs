/*
 * Tracks the player's experience and level, and applies a designer-set table of stat increases
 * each time a level is reached. Setting Xp notifies the player, animates the HUD bars and calls
 * ExperienceChecker, which subtracts the current threshold and raises Level. The Level setter then
 * applies that level's PlayerLevel entry to the FPSPlayer, the FPSRigidBodyWalker and the shared
 * weapon stats, and persists them through SaveSystem. Awake must find the object tagged
 * "Database", because every other member works through references taken from its
 * DatabaseComponents. On a first run the current component values are saved as the baseline;
 * otherwise saved values overwrite them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using EasyEditor;

public class PlayerLeveling : MonoBehaviour {

	//Variable to be set on inspector
	[System.Serializable]
	public class PlayerLevel {
		/// <summary>
		/// One row of the level table, applied when its index is reached as the new level.
		/// </summary>
		public string levelName;
		[Space(15)]
		public int levelNum;
		public int xpForNextLevel;
		[Space(2)]
		public Attribute[] attributeToIncrease;
		/// <summary>
		/// Read in pairs by index, so pointsToIncrease[i] is the amount for attributeToIncrease[i].
		/// Body stats take flat points, while reload, ammo and recoil take fractions of the current
		/// value.
		/// </summary>
		public float[] pointsToIncrease;
	}

	[SerializeField]
    private int xp;
    private int xpGained;
    
    [SerializeField]
    private int level;
    /// <summary>
    /// XP left over past the current threshold, carried into the next level.
    /// </summary>
    private int excedentXp;

    public PlayerLevel[] playerLevel;
    [Comment("Game Designer, Gun values input are percentage Exmaple: 0.2 is an increase of 20%")]

    private FPSPlayer player_ref;
    private FPSRigidBodyWalker playerRigid_ref;
    [SerializeField]
    private GameObject[] canvasUI;

    private DatabaseComponents dataComps;

    private Slider expSlider;
    private Slider expSliderLighter;
    [SerializeField]
    private float xpSliderWaittime;
    private WaitForSeconds xpWait;

    private Text itemInvText;
    private Text matInvText;
    private Text wepInvText;

    [SerializeField]
    private Sprite[] skillToShow;

    //analytics
    private DataBaseManager dataManager;

    [Inspector]
    [Tooltip("Can only set to higher levels")]
    public int LevelToSet;
    

    public int Xp {
        get {
            return xp;
        }
        set {

            // xpGained is computed before xp is overwritten,
            // so setting Xp from 10 to 35 notifies "You got 25 xp".
            xpGained = value - xp;

            xp = value;

            dataComps.notificationSystem_ref.Notification("You got " + xpGained + "<color=blue> xp</color>");

            // The light bar jumps straight to the new value. If it is now below the main bar, as
            // after a rollover, the main bar restarts at 0 so AnimateXPSlider can fill it upward.
            if (expSliderLighter) {
                expSliderLighter.value = xp;
                if (expSliderLighter.value < expSlider.value) {
                    expSlider.value = 0;
                }
            }
            StartCoroutine(AnimateXPSlider());
            // Keeps playerLevel[level] in range; once the last table level is reached, XP still
            // accumulates but no further level-up happens.
            if (playerLevel.Length > level) {
                ExperienceChecker();
            }


            // Saved after any rollover, so the stored value is the remainder within the current
            // level.
            SaveSystem.SetPlayerXP(xp);
        }
    }

    /// <summary>
    /// Waits xpSliderWaittime, then raises the main bar by fixedDeltaTime times maxValue each frame
    /// until it reaches the light bar. With fixedDeltaTime 0.02, an empty bar fills in about 50
    /// frames. Each Xp change starts another copy, and all copies push the same bar.
    /// </summary>
    private IEnumerator AnimateXPSlider() {
        yield return xpWait;
        while (expSliderLighter.value > expSlider.value) {
            expSlider.value += Time.fixedDeltaTime * expSlider.maxValue ;
            yield return null;
        }
    }

    public int Level {
        get {
            return level;
        }
        set {
            level = value;

            DisplayLevel();
            // Only indexes inside the table apply attributes and save, so reaching
            // playerLevel.Length updates the text but neither applies nor saves.
            if (level < playerLevel.Length) {
                LevelUpChecker();
                SaveSystem.SetPlayerLvl(level);
            }
        }
    }

    /// <summary>
    /// Promotes at most one level per call. With a threshold of 100 and xp 130, xp becomes 30, both
    /// bars reset, and Level++ applies the next entry. Level++ does not call back into this method,
    /// so xp 250 against two thresholds of 100 leaves 150 until the next Xp change.
    /// </summary>
    void ExperienceChecker() {

        if (playerLevel[level].xpForNextLevel <= xp && level < playerLevel.Length) {

            if (playerLevel[level].xpForNextLevel < xp) {
                excedentXp = xp - playerLevel[level].xpForNextLevel;
            }

            if (playerLevel[level].xpForNextLevel == xp) {
                excedentXp = 0;
            }

            // Assigned to the field, not the property, so there is no notification or save here;
            // the Xp setter that called this saves afterwards.
            xp = excedentXp;
            expSliderLighter.value = xp;
            expSlider.value = 0;

            StartCoroutine(AnimateXPSlider());

            Level++;

            LevelupAnalytics();

        }

        //Display the HUD amount of xp and pass the current level max xp
        if (level < playerLevel.Length) {
            // Rescales both bars to the threshold of the level now held.
            expSlider.maxValue = playerLevel[level].xpForNextLevel;
            expSliderLighter.maxValue = playerLevel[level].xpForNextLevel;
        }
    }

    /// <summary>
    /// Applies the entry at the new level index, so reaching level 3 applies playerLevel[3]. Each
    /// pair is matched by attribute and added to player components or weapon stats, and then
    /// SaveAttributes writes the player values. An empty pointsToIncrease stops the loop early and
    /// skips SaveAttributes.
    /// </summary>
    void LevelUpChecker() {

        if (playerLevel[level] == null){
            return;
        }

        for (int i = 0; i < playerLevel[level].attributeToIncrease.Length; i++) {

            if (playerLevel[level].pointsToIncrease.Length == 0) {
                Debug.LogWarning("Designer forgot to place points to increase for attribute " + playerLevel[level]);
                return;
            }

            // Raises current and maximum hit points by the same flat amount: 10 points on 90 of
            // 100 gives 100 of 110.
            if (playerLevel[level].attributeToIncrease[i] == Attribute.Health) {
                player_ref.HitPoints += playerLevel[level].pointsToIncrease[i];
                player_ref.MaximumHitPoints += playerLevel[level].pointsToIncrease[i];

                DisplayLevelUpUI(Attribute.Health);
            }

            if (playerLevel[level].attributeToIncrease[i] == Attribute.HealthRegen) {
                player_ref.healthRegenRate += playerLevel[level].pointsToIncrease[i];
                DisplayLevelUpUI(Attribute.HealthRegen);
                     }

            if (playerLevel[level].attributeToIncrease[i] == Attribute.HungerRate) {
                player_ref.HungerInverval += playerLevel[level].pointsToIncrease[i];
                DisplayLevelUpUI(Attribute.HungerRate);
            }


            if (playerLevel[level].attributeToIncrease[i] == Attribute.JumpHeight) {
                playerRigid_ref.jumpSpeed += playerLevel[level].pointsToIncrease[i];
                DisplayLevelUpUI(Attribute.JumpHeight);
            }


            if (playerLevel[level].attributeToIncrease[i] == Attribute.WalkSpeed) {
                playerRigid_ref.walkSpeed += playerLevel[level].pointsToIncrease[i];
                DisplayLevelUpUI(Attribute.WalkSpeed);
            }

            if (playerLevel[level].attributeToIncrease[i] == Attribute.SprintSpeed) {
                playerRigid_ref.sprintSpeed += playerLevel[level].pointsToIncrease[i];
                DisplayLevelUpUI(Attribute.SprintSpeed);
            }

            if (playerLevel[level].attributeToIncrease[i] == Attribute.ReloadTime) {
                DisplayLevelUpUI(Attribute.ReloadTime);
                // Cuts every slot of weaponsSaveInventory[0], owned or not, by a fraction. Points
                // 0.2 turns a 2.0 second reload into 1.6, and repeated level-ups compound it to
                // 1.28.
                for (int j = 0; j < dataComps.invItems_ref.weaponsSaveInventory[0].haveWeapon.Length; j++) {
                    dataComps.invItems_ref.weaponsSaveInventory[0].reloadTime[j] -= dataComps.invItems_ref.weaponsSaveInventory[0].reloadTime[j] * playerLevel[level].pointsToIncrease[i];              
                    
                }
                dataComps.invItems_ref.SaveAllWeaponsStats();
                // The Level setter can run outside play mode through SetLevel, so the equipped
                // weapon is refreshed only while playing.
                if (Application.isPlaying) {
                    dataComps.playerWeapons_ref.CurrentWeaponBehaviorComponent.UpdateWeaponValues();
                }
            }

            if (playerLevel[level].attributeToIncrease[i] == Attribute.MaxAmmo) {
                DisplayLevelUpUI(Attribute.MaxAmmo);
                for (int j = 0; j < dataComps.invItems_ref.weaponsSaveInventory[0].haveWeapon.Length; j++) {
                    // Adds a rounded share of each max ammo: points 0.2 on 30 gives 30 + 6 = 36.
                    dataComps.invItems_ref.weaponsSaveInventory[0].maxAmmo[j] += Mathf.RoundToInt(playerLevel[level].pointsToIncrease[i] * dataComps.invItems_ref.weaponsSaveInventory[0].maxAmmo[j]);
                }
                if (Application.isPlaying) {
                    dataComps.playerWeapons_ref.CurrentWeaponBehaviorComponent.UpdateWeaponValues();
                }
                dataComps.invItems_ref.SaveAllWeaponsStats();
            }

            if (playerLevel[level].attributeToIncrease[i] == Attribute.Recoil) {
                DisplayLevelUpUI(Attribute.Recoil);
                for (int j = 0; j < dataComps.invItems_ref.weaponsSaveInventory[0].haveWeapon.Length; j++) {
                    // Shrinks spread and all three view climb values by the same fraction.
                    dataComps.invItems_ref.weaponsSaveInventory[0].shotSpread[j] -= dataComps.invItems_ref.weaponsSaveInventory[0].shotSpread[j] * playerLevel[level].pointsToIncrease[i];
                    dataComps.invItems_ref.weaponsSaveInventory[0].viewClimbUp[j] -= dataComps.invItems_ref.weaponsSaveInventory[0].viewClimbUp[j] * playerLevel[level].pointsToIncrease[i];
                    dataComps.invItems_ref.weaponsSaveInventory[0].viewClimbSide[j] -= dataComps.invItems_ref.weaponsSaveInventory[0].viewClimbSide[j] * playerLevel[level].pointsToIncrease[i];
                    dataComps.invItems_ref.weaponsSaveInventory[0].viewClimbRight[j] -= dataComps.invItems_ref.weaponsSaveInventory[0].viewClimbRight[j] * playerLevel[level].pointsToIncrease[i];
                    
                }
                dataComps.invItems_ref.SaveAllWeaponsStats();
                if (Application.isPlaying) {
                    dataComps.playerWeapons_ref.CurrentWeaponBehaviorComponent.UpdateWeaponValues();
                }
            }

            // A None entry ends the whole method, so pairs after it are ignored and SaveAttributes
            // is not called.
            if (playerLevel[Level].attributeToIncrease[i] == Attribute.None) {
                return;
            }
        }
        SaveAttributes();
    }

    private void DisplayLevelUp() {
        StartCoroutine(AutoTurnOffUI());
    }

    /// <summary>
    /// Shows the first level-up canvas for five seconds, then hides it.
    /// </summary>
    private IEnumerator AutoTurnOffUI() {
        canvasUI[0].SetActive(true);
        yield return new WaitForSeconds(5f);
        canvasUI[0].SetActive(false);
    }




    /// <summary>
    /// SaveAttributes and LoadExpAndAttributes below read player_ref and playerRigid_ref, so these
    /// references are fetched first.
    /// </summary>
    void Awake() {
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        expSlider = dataComps.expSlider;
      
        player_ref = dataComps.player_ref;
        playerRigid_ref = dataComps.playerRigid_ref;

        if (SaveSystem.IsFirstTime() && !SaveSystem.GetGameCompleted()) {
            SaveAttributes();
        } else {
            LoadExpAndAttributes();
        }

        // Falls back to the shared level-up UI when the first inspector slot is empty; canvasUI
        // needs at least one element.
        if (canvasUI[0] == null) {
            canvasUI[0] = dataComps.levelupUI[0];
        }  
    }

    void Start() {
        expSlider.value = xp;
        // The light bar is looked up in order: this component's field, then the shared reference,
        // then a scene object named Exp Slider Lighter.
        if (!expSliderLighter && dataComps.expSliderLighter) {
            expSliderLighter = dataComps.expSliderLighter;
        }
        if (!expSliderLighter && !dataComps.expSliderLighter && GameObject.Find("Exp Slider Lighter")) {
            expSliderLighter = GameObject.Find("Exp Slider Lighter").gameObject.GetComponent<Slider>();
        }
        
        // Level text for each of the three inventory panels, found at the same child path under
        // Panel - Character Level.
        itemInvText = dataComps.itemsInventory_ref.transform.Find("Panel - Character Level").GetChild(0).GetChild(0).GetComponent<Text>();
        matInvText = dataComps.materialsInventory_ref.transform.Find("Panel - Character Level").GetChild(0).GetChild(0).GetComponent<Text>();
        wepInvText = dataComps.mainInventory_ref.transform.Find("Panel - Character Level").GetChild(0).GetChild(0).GetComponent<Text>();

        // Cached so each slider animation reuses one wait object.
        xpWait = new WaitForSeconds(xpSliderWaittime);


        DisplayLevel();
    }

    void DisplayLevel() {
        if (itemInvText) {        
            itemInvText.text = level.ToString();
        }

        if (matInvText) {
            matInvText.text = level.ToString();
        }

        if (wepInvText) {
            wepInvText.text = level.ToString();
        }
    }

    void LoadExpAndAttributes() {
        // Current hit points are reset to the saved maximum rather than restored, and that value
        // is written back into the record.
        var dt = SaveSystem.LoadPlayer();

        xp = dt.PlayerXP;
        level = dt.PlayerLvl;

        player_ref.MaximumHitPoints = dt.PlayerMaxHP;
        player_ref.armorPoints = dt.PlayerArmorPoints;
        player_ref.maxRegenHealth = dt.PlayerMaxHP;
        player_ref.HitPoints = dt.PlayerMaxHP;
        dt.PlayerHitPoints = player_ref.HitPoints;

        // Hunger is capped at 50 in both the player and the record, so 70 loads as 50.
        if (dt.PlayerHunger > 50) {
            player_ref.HungerPoints = 50;
            dt.PlayerHunger = 50;
        } else {
            player_ref.HungerPoints = dt.PlayerHunger;
        }
        
        player_ref.HungerInverval = dt.PlayerHungerInterval;
        player_ref.healthRegenRate = dt.PlayerHealthRegenRate;

        playerRigid_ref.jumpSpeed = dt.PlayerJumpSpeed;
        playerRigid_ref.walkSpeed = dt.PlayerWalkSpeed;
        playerRigid_ref.sprintSpeed = dt.PlayerSprintSpeed;

        SaveSystem.SavePlayer(dt);
    }

    private void SaveAttributes() {
        // Loads the stored record first and overwrites only the fields below, so fields such as
        // armor points and gold cubes keep their saved contents.
        var dt = SaveSystem.LoadPlayer();

        dt.PlayerLvl = level;
        dt.PlayerXP = Xp;
        dt.PlayerHitPoints = player_ref.HitPoints;
        dt.PlayerMaxHP = player_ref.MaximumHitPoints;
        dt.PlayerHunger = player_ref.HungerPoints;
        dt.PlayerHungerInterval = player_ref.HungerInverval;
        dt.PlayerHealthRegenRate = player_ref.healthRegenRate;

        dt.PlayerJumpSpeed = playerRigid_ref.jumpSpeed;
        dt.PlayerWalkSpeed = playerRigid_ref.walkSpeed;
        dt.PlayerSprintSpeed = playerRigid_ref.sprintSpeed;

        

        SaveSystem.SavePlayer(dt);
    }

    /// <summary>
    /// Icons come from fixed positions in skillToShow, so it needs at least eight sprites in this
    /// order. HealthRegen and unlisted attributes fall to default and keep whatever icon was
    /// showing.
    /// </summary>
    private void DisplayLevelUpUI(Attribute skill) {
        if (Application.isPlaying) {
            dataComps.UIContainer_ref.levelUp_obj.SetActive(true);
            switch (skill) {
                default:
                    break;
                case Attribute.Health:
                    dataComps.UIContainer_ref.levelUp_abilityIcon.sprite = skillToShow[0];
                    break;
                case Attribute.HungerRate:
                    dataComps.UIContainer_ref.levelUp_abilityIcon.sprite = skillToShow[1];
                    break;
                case Attribute.JumpHeight:
                    dataComps.UIContainer_ref.levelUp_abilityIcon.sprite = skillToShow[2];
                    break;
                case Attribute.MaxAmmo:
                    dataComps.UIContainer_ref.levelUp_abilityIcon.sprite = skillToShow[3];
                    break;
                case Attribute.Recoil:
                    dataComps.UIContainer_ref.levelUp_abilityIcon.sprite = skillToShow[4];
                    break;
                case Attribute.ReloadTime:
                    dataComps.UIContainer_ref.levelUp_abilityIcon.sprite = skillToShow[5];
                    break;
                case Attribute.SprintSpeed:
                    dataComps.UIContainer_ref.levelUp_abilityIcon.sprite = skillToShow[6];
                    break;
                case Attribute.WalkSpeed:
                    dataComps.UIContainer_ref.levelUp_abilityIcon.sprite = skillToShow[7];
                    break;
            }
            // Starts 1.5 of the player's bullet time on each call, so an entry with several
            // attributes starts it several times.
            StartCoroutine(dataComps.player_ref.ActivateBulletTime(1.5f));
        }
    }

    //Analytics
    public void LevelupAnalytics() {
        // The DataBaseManager is looked up lazily on this GameObject; without one, the counters
        // are skipped.
        if (!dataManager) {
            dataManager = GetComponent<DataBaseManager>();
        }
        if (dataManager) {
            dataManager.timesLeveledUp++;
            dataManager.currentPlayerLevel = Level;
        }
    }


    //Validations
    private void OnValidate() {
        // Runs in the editor when inspector values change. It re-reads the references and writes
        // saved xp and level straight into the fields, with no setter side effects.
        if (GameObject.FindGameObjectWithTag("Database")) {
            dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
            expSlider = dataComps.expSlider;
            expSliderLighter = dataComps.expSliderLighter;
            player_ref = dataComps.player_ref;
            playerRigid_ref = dataComps.playerRigid_ref;

            xp = SaveSystem.GetPlayerXP();
            level = SaveSystem.GetPlayerLvl();
        }
    }

    [Inspector]
    private void SetLevel() {
        if (LevelToSet < playerLevel.Length) {
            while (LevelToSet > level) {
                Xp += 1;
            }
        }
    }
}
