using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// This script controls the save and loads when the gold cubes are saved. It also updates the gold cubes display after store purchases
/// </summary>
public class SaveMoney : MonoBehaviour {

	/// <summary>
	/// Cached copy of the saved balance; OnEnable and UpdateGoldUI reload it from SaveSystem.
	/// </summary>
	public int money;			// keep the current gold cubes saved
	public Text moneyText;			// ui score display reference
	private PickupIconsPool iconsPool_ref;
	private DatabaseComponents dataComps;

	[SerializeField][Header("Gold Animator for UI icon bounce")]
	private Animator goldUIAnim;

    private void Awake()
    {
        // Find pick-up icons pooling script reference
        if (iconsPool_ref == null)
        {
            dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
            // Both lookups need a Database tagged object present at Awake, otherwise this throws.
            iconsPool_ref = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>().pickUpIconsPool_ref;
        }

        // Update Gold UI when a purchase is completed
        Store.updateGoldCubesUIEvent += UpdateGoldUI;
    }

    /// <summary>
    /// When score is displayed on menu, load the score from the save and show it
    /// </summary>
    void OnEnable()
    {
		money = SaveSystem.GetGoldCubes ();
		moneyText.text = money.ToString();
	}

	/// <summary>
	/// Function to add score coins throughout the game
	/// </summary>
	/// <param name="moneyToAdd">Money to add</param>
	/// <param name="pickup">If from pick-up then animate the pickup icons</param>
	public void AddMoney(int moneyToAdd, bool pickup){
		money += moneyToAdd;	// increase money amount
        // Saved right away, so the balance persists even if the pickup coroutine never ends.
        SaveSystem.SetGoldCubes(money);     // set money on save
        dataComps.GetComponent<DataBaseManager>().levelGoldCubes += moneyToAdd;
        dataComps.GetComponent<DataBaseManager>().totalGoldCubes += moneyToAdd;
        dataComps.inv_ref.CallCollectEvent(CollectName.GoldCubes, moneyToAdd);

        if (SteamManager.Initialized)
            dataComps.steamStatsAndAch_ref.SetGoldCubes(money); // Send to steam stats

        // For pickups the text waits in the coroutine so the number changes when the flying icon
        // is gone.
        if (!pickup){
			moneyText.text = money.ToString();      // update UI text
			if(goldUIAnim != null) goldUIAnim.SetTrigger("MoneyAdd");   // trigger bounce animation
		}
		
		if(pickup)
			StartCoroutine (AddMoneyPickupCo()); // start a coroutine to update UI money after the pickup icon has disappeared

	}

    /// <summary>
    /// Coroutine, Adding money with pickup icons make the UI update wait for the pick-up icon to disappear
    /// </summary>
    /// <returns></returns>
	IEnumerator AddMoneyPickupCo(){
        iconsPool_ref.CallNextIcon();   // Call next pool icon to be isplayed

        // While waiting, money may change again; the text shows whatever the total is after the
        // wait.
        yield return new WaitForSeconds(iconsPool_ref.timeToDisappear);   // Wait until icons are disabled

		moneyText.text = money.ToString();  // update UI on the money text
		if(goldUIAnim != null) goldUIAnim.SetTrigger("MoneyAdd");   // trigger bounce animation
    }

    /// <summary>
    /// Updates gold UI
    /// </summary>
    public void UpdateGoldUI()
    {
        money = SaveSystem.GetGoldCubes();      // Load money from save file

        if (moneyText)
            moneyText.text = money.ToString();  // Update money text on UI
    }

    /// <summary>
    /// Subtract money if your current money is enough
    /// </summary>
    /// <param name="moneyToSubtract">Money to subtract</param>
	public void SubtractMoney(int moneyToSubtract){
		// The balance never goes below zero; a short balance only logs and leaves money and the
		// save unchanged. A negative amount passes and raises the balance.
		if (money - moneyToSubtract < 0) {
			Debug.Log ("Not enough money");
		} else {
			money -= moneyToSubtract;
            SaveSystem.SetGoldCubes(money);
			Debug.Log (money + " blocks subtracted");
			moneyText.text = money.ToString();
		}
	}

    private void OnDestroy()
    {
        // Unsubscribes from the static event so it keeps no reference to a destroyed object.
        Store.updateGoldCubesUIEvent -= UpdateGoldUI;
    }
}
