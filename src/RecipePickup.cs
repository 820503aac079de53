/*
 * A recipe pickup that a BlockMagnet object collects on entering its trigger, after a one-second
 * delay. Awake finds the Database and, for random recipes, chooses a blueprint index and its item
 * name. PickUpRecipe flags the recipe as new the first time it is found, both in memory and
 * through SaveSystem, and increments the unlock counters. It then marks the recipe as owned,
 * unlocks an achievement when Steam is initialized, notifies the player and forwards the recipe to
 * the inventory when its name matches collectItem. OnValidate keeps recipeName in step with
 * recipeNumber in the editor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RecipePickup : MonoBehaviour
{
    /// <summary>
    /// Filled from the blueprints by LoadReferences or OnValidate.
    /// </summary>
    [EasyEditor.ReadOnly] [SerializeField] private string recipeName;

    /// <summary>
    /// This is recipe number 
    /// </summary>
    [SerializeField] private int recipeNumber;

    [Header("Check true for Random Recipe")]
    [SerializeField] private bool isRandomRecipe;

    public AudioClip pickupSound;

    private Transform myTransform;

    private DatabaseComponents dataComps;

    private GameObject particles;

    /// <summary>
    /// Public, but becomes true only through PickUpTimerCo.
    /// </summary>
    public bool canPickUp;


    private void Awake()
    {
        LoadReferences();
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("BlockMagnet"))
        {
            if (canPickUp)
            {
                PickUpRecipe();
                Destroy(gameObject);
            }
        }
    }

 
    private void Start()
    {
        StartCoroutine(PickUpTimerCo());

        // The particle asset is loaded and parented without checking that it exists.
        particles = Instantiate(Resources.Load("Particles/recipe_particles"), transform.position, transform.rotation) as GameObject;
        particles.transform.SetParent(transform);
    }

    private IEnumerator PickUpTimerCo()
    {
        yield return new WaitForSeconds(1f);
        canPickUp = true;
    }

    private void PickUpRecipe ()
    {
        // When isRandomRecipe is set, reloading here rolls a new random recipe.
        if (!dataComps || !myTransform)
        {
            LoadReferences();
        }

        // The popup and counters run only when the recipe is neither new nor owned, so picking up
        // the same recipe again skips them.
        if (!dataComps.invItems_ref.recipeList[0].isNew[recipeNumber] && !dataComps.invItems_ref.recipeList[0].haveRecipe[recipeNumber])
        {
            dataComps.UIContainer_ref.recipePopup.SetActive(true);
            dataComps.invItems_ref.recipeList[0].isNew[recipeNumber] = true;
            SaveSystem.SetRecipeisNew(recipeNumber, true);

            dataComps.GetComponent<DataBaseManager>().levelRecipesUnlocked++;
            dataComps.GetComponent<DataBaseManager>().totalRecipesUnlocked++;
        }

        // The in-memory entry and the saved copy are updated together.
        dataComps.invItems_ref.recipeList[0].haveRecipe[recipeNumber] = true;
        SaveSystem.SetHaveRecipe(recipeNumber, true);

        if (SteamManager.Initialized)
        {
            dataComps.steamStatsAndAch_ref.UnlockAchievement(Achievement.ACH_FirstRecipe);
        }

        if (pickupSound)
        {
            PlayAudioAtPos.PlayClipAt(pickupSound, myTransform.position, 0.75f, 1f, 1f, 1f, 500);
            
        }

        dataComps.notificationSystem_ref.Notification($"<color=orange>{recipeName} recipe </color>collected. ");

        Debug.Log("Recipe name is " + recipeName);

        // IsDefined checks the name case-sensitively, so the following Parse cannot fail.
        if (System.Enum.IsDefined(typeof(collectItem), recipeName))
        {
            collectItem collectName = (collectItem)System.Enum.Parse(typeof(collectItem), recipeName);
            dataComps.inv_ref.CallCollectRecipe(collectName, 1);
        }
        else { Debug.Log("Picked recipe is not on the enum collectName"); }

        Destroy(gameObject);
    }


    private void LoadReferences()
    {
        dataComps = GameObject.Find("Database").GetComponent<DatabaseComponents>();
        myTransform = gameObject.transform;

        if (isRandomRecipe)
        {
            // The upper bound of the integer Random.Range is exclusive, so with 5 blueprints it
            // picks 1 to 4 and never index 0.
            recipeNumber = Random.Range(1, dataComps.bluePrintData_ref.blueprints.Count);
            recipeName = dataComps.bluePrintData_ref.blueprints[recipeNumber].finalItem.itemName;

        }
    }


    private void OnValidate()
    {
        if (GameObject.Find("Database") && GameObject.Find("Database").GetComponent<DatabaseComponents>())
        {
            dataComps = GameObject.Find("Database").GetComponent<DatabaseComponents>();

            // A recipeNumber of 0 leaves recipeName unchanged.
            if (!(recipeNumber == 0) && dataComps.bluePrintData_ref && dataComps.bluePrintData_ref.blueprints[recipeNumber] != null)
            {
                recipeName = dataComps.bluePrintData_ref.blueprints[recipeNumber].finalItem.itemName;
            }
        }
    }
}
