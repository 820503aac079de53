using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script controls the display of the recipe contents, and it is used to load the recipe emblems in the recipe slots (blueprint menu)
/// </summary>
public class RecipeSlot : MonoBehaviour {
	// Reference of the scripts which hold the blueprints and item database
	[SerializeField]
	private BlueprintDatabase bluePrintData_ref;			
	[SerializeField]
	private ItemDataBaseList itemBaseData_ref;
	/// <summary>
	/// Public field; DisplayRecipe takes its own recipeIndex parameter, which hides this one inside
	/// that method.
	/// </summary>
	public int recipeIndex;
	[SerializeField]
	private Transform RecipeSlotsParent;			// Reference to the RecipeParentTransform, which contains the slots and their transforms
	public GameObject recipeTooltip;				// Item tooltip reference

	// All UI references for the recipe display on the tooltip
	[Header("UI references of the recipe tooltip display")]
	public Image recipeFinalItem;
	public Text recipeFinalITemName;
	[System.Serializable]
	public class RecipeItemDisplay{
		public string materialNumber;
		public Image materialIcon;
		public Text matName;
		public Text matAmmount;
	}
	/// <summary>
	/// DisplayRecipe writes rows 0 to 2, so this array needs at least three entries.
	/// </summary>
	public  RecipeItemDisplay[] recipeItemDisplay;


	// These are temporary items, to display the recipe elements
	[SerializeField][HideInInspector]
	[Header("The current items displayed on the tooltip")]
	private Item item;
	[SerializeField] [HideInInspector]
	private Item item2;
	[SerializeField] [HideInInspector]
	private Item item3;
	private GameObject itemGameObject;				// Creates a item gameobject to display the recipe
	private GameObject newItem;						// New item emblem

    
    #region Loading and Deleting recipe slots in editor mode

	/// <summary>
	/// Load Recipe Slots for display in the recipe recipe tab in the inventory
	/// </summary>
	[EasyEditor.Comment("This script loads the craftable items from the blueprint, in the blueprint order")]
	[EasyEditor.Inspector]
	public void LoadRecipeSlots(){
		// Slot i under RecipeSlotsParent pairs with blueprint i; the parent needs one child per
		// blueprint or GetChild throws.
		for (int i = 0; i < bluePrintData_ref.blueprints.Count; i++) {
				// Only empty slots are filled, so running this again leaves already loaded slots
				// alone.
				if (RecipeSlotsParent.GetChild (i) && RecipeSlotsParent.GetChild (i).transform.childCount == 0) {
					itemGameObject = Instantiate (Resources.Load ("Prefabs/Item")) as GameObject;
					itemGameObject.transform.SetParent (RecipeSlotsParent.GetChild(i).transform);
					itemGameObject.GetComponent<RectTransform> ().localPosition = Vector3.zero;
					itemGameObject.GetComponent<RectTransform> ().localScale = Vector3.one;
					// These icons are display only; dragging them would move them out of the
					// recipe slots.
					itemGameObject.GetComponent<DragItem> ().enabled = false;    // prevents player from dragging the recipe object icons
					itemGameObject.SetActive (false);

					newItem = Instantiate (Resources.Load ("newItem")) as GameObject;
					newItem.transform.SetParent (RecipeSlotsParent.GetChild(i).transform);
					newItem.GetComponent<RectTransform> ().localPosition = Vector3.zero;
					newItem.GetComponent<RectTransform> ().localScale = Vector3.one;
					newItem.SetActive (false);  // set inactive

					// If slot parent is greater than 0 and the final item is not 0, then load the emblem image in the slot of the parent
					if (RecipeSlotsParent.GetChild(i).transform.childCount > 0) {
						itemGameObject.transform.GetChild (0).GetComponent<Image> ().preserveAspect = true;
						// Removes the item prefab's second child, leaving only the icon image at
						// child 0.
						DestroyImmediate (itemGameObject.transform.GetChild (1).gameObject);
						itemGameObject.GetComponent<ItemOnObject> ().item = itemBaseData_ref.getItemByID (bluePrintData_ref.blueprints [i].finalItem.itemID);
                        itemGameObject.SetActive(true);
                    }
				}
		}
	}
	
    /// <summary>
    /// Delete recipe slot on editor mode
    /// </summary>
    [EasyEditor.Inspector]
    public void DeleteRecipeSlots()
    {
        // Destroy all icons attached on the recipe slots
        for (int i = 0; i < RecipeSlotsParent.childCount; i++)
        {
            if (RecipeSlotsParent.GetChild(i))
                for (int j = RecipeSlotsParent.GetChild(i).transform.childCount - 1; j >= 0; j--)
                    DestroyImmediate(RecipeSlotsParent.GetChild(i).transform.GetChild(j).gameObject);
        }
    }
    #endregion

    /// <summary>
    /// This function is called when the player hovers the mouse over the emblems on the blueprint menu. The tooltip display gets updated with the correct blueprint item display
    /// </summary>
    /// <param name="itemIndex">Item index.</param>
    /// <param name="recipeIndex">Recipe index.</param>
	public void DisplayRecipe(int itemIndex, int recipeIndex){
		// The trigger is set before the text is filled, so the tooltip animation starts on this
		// frame's content.
		recipeTooltip.GetComponent<Animator> ().SetTrigger ("RecipeDisplay");

		recipeFinalITemName.text = itemBaseData_ref.getItemByID(itemIndex).itemName;
		recipeFinalItem.sprite = itemBaseData_ref.getItemByID(itemIndex).itemIcon;

		// Display the ingredients of the recipe, hiding the unused material rows
		if (bluePrintData_ref.blueprints [recipeIndex].ingredients.Count == 1) {
			item.itemID = bluePrintData_ref.blueprints [recipeIndex].ingredients[0];
			recipeItemDisplay [0].matName.text = itemBaseData_ref.getItemByID(item.itemID).itemName;
			recipeItemDisplay [0].matAmmount.text = "X " + bluePrintData_ref.blueprints [recipeIndex].amount[0];
			recipeItemDisplay [0].materialIcon.sprite = itemBaseData_ref.getItemByID(item.itemID).itemIcon;

			recipeItemDisplay [1].matName.text = string.Empty;
			recipeItemDisplay [1].matAmmount.text = string.Empty;
			// Unused rows are blanked and their icons hidden so leftovers from a larger recipe do
			// not show.
			recipeItemDisplay [1].materialIcon.enabled = false; 
			recipeItemDisplay [2].matName.text = string.Empty;
			recipeItemDisplay [2].matAmmount.text = string.Empty;
			recipeItemDisplay [2].materialIcon.enabled = false; 
		}
		if (bluePrintData_ref.blueprints [recipeIndex].ingredients.Count == 2) {
			item.itemID = bluePrintData_ref.blueprints [recipeIndex].ingredients[0];
			recipeItemDisplay [0].matName.text = itemBaseData_ref.getItemByID(item.itemID).itemName;
			recipeItemDisplay [0].matAmmount.text = "X " + bluePrintData_ref.blueprints [recipeIndex].amount[0];
			recipeItemDisplay [0].materialIcon.sprite = itemBaseData_ref.getItemByID(item.itemID).itemIcon;

			item2.itemID = bluePrintData_ref.blueprints [recipeIndex].ingredients[1];
			recipeItemDisplay [1].matName.text = itemBaseData_ref.getItemByID(item2.itemID).itemName;
			recipeItemDisplay [1].matAmmount.text = "X " + bluePrintData_ref.blueprints [recipeIndex].amount[1];

			// Icons hidden by a smaller recipe earlier must be turned back on before showing this
			// one.
			if(recipeItemDisplay[1].materialIcon.enabled == false)
				recipeItemDisplay [1].materialIcon.enabled = true; 
			recipeItemDisplay [1].materialIcon.sprite = itemBaseData_ref.getItemByID(item2.itemID).itemIcon;

			recipeItemDisplay [2].matName.text = string.Empty;
			recipeItemDisplay [2].matAmmount.text = string.Empty;
			recipeItemDisplay [2].materialIcon.enabled = false; 
		}
		if (bluePrintData_ref.blueprints [recipeIndex].ingredients.Count == 3) {
			item.itemID = bluePrintData_ref.blueprints [recipeIndex].ingredients[0];
			recipeItemDisplay [0].matName.text = itemBaseData_ref.getItemByID(item.itemID).itemName;
			recipeItemDisplay [0].matAmmount.text = "X " + bluePrintData_ref.blueprints [recipeIndex].amount[0];
			recipeItemDisplay [0].materialIcon.sprite = itemBaseData_ref.getItemByID(item.itemID).itemIcon;

			item2.itemID = bluePrintData_ref.blueprints [recipeIndex].ingredients[1];
			recipeItemDisplay [1].matName.text = itemBaseData_ref.getItemByID(item2.itemID).itemName;
			recipeItemDisplay [1].matAmmount.text = "X " + bluePrintData_ref.blueprints [recipeIndex].amount[1];

			if(recipeItemDisplay[1].materialIcon.enabled == false)
				recipeItemDisplay [1].materialIcon.enabled = true; 
			recipeItemDisplay [1].materialIcon.sprite = itemBaseData_ref.getItemByID(item2.itemID).itemIcon;

			item3.itemID = bluePrintData_ref.blueprints [recipeIndex].ingredients[2];
			recipeItemDisplay [2].matName.text = itemBaseData_ref.getItemByID(item3.itemID).itemName;
			recipeItemDisplay [2].matAmmount.text = "X " + bluePrintData_ref.blueprints [recipeIndex].amount[2];

			if(recipeItemDisplay[2].materialIcon.enabled == false)
				recipeItemDisplay [2].materialIcon.enabled = true; 
			recipeItemDisplay [2].materialIcon.sprite = itemBaseData_ref.getItemByID(item3.itemID).itemIcon;
		}
	}
}
