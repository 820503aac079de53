using UnityEngine;
using UnityEngine.UI;

public class CraftResultSlot : MonoBehaviour 
{
    private CraftSystem craftSystem;
	public int temp;
	
    private GameObject itemGameObject;
    private DatabaseComponents dataComps;
	
	public Transform craftingSlotsParent;
	
	//Gives access to the itemslot of the result box
	[SerializeField]
	private SpriteBounce spriteBounce_ref;
	

    void Start()
    {
		// Needs an object tagged "Database" with DatabaseComponents, and a CraftSystem on the
		// parent.
		dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        craftSystem = transform.parent.GetComponent<CraftSystem>();
		// One item object is created here and reused for every result shown.
		itemGameObject = Instantiate(Resources.Load("Prefabs/Item")) as GameObject;
		itemGameObject.transform.SetParent(this.gameObject.transform);
		itemGameObject.GetComponent<RectTransform>().localPosition = Vector3.zero;
		itemGameObject.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
		// Dragging is switched off on the result item.
		itemGameObject.GetComponent<DragItem>().enabled = false;
		// Stays hidden until DisplayResultItem is called.
		itemGameObject.SetActive(false);
		
		//Disable text on the result item.
		itemGameObject.transform.GetChild(1).GetComponent<Text>().enabled = false;
    }
	
    /// <summary>
    /// Only ID, type and icon are copied into the existing item; its other fields keep whatever
    /// they held before.
    /// </summary>
    public void DisplayResultItem( int itemID )
    {
		//item found in the list of items using itemId from blueprints
        Item item = dataComps.itemDataBaseList_ref.getItemByID(itemID);
		
		//activate the result item object
        itemGameObject.SetActive(true);
		
		//set the values of the result item data
        itemGameObject.GetComponent<ItemOnObject>().item.itemID = item.itemID;
        itemGameObject.GetComponent<ItemOnObject>().item.itemType = item.itemType;
		itemGameObject.GetComponent<ItemOnObject>().item.itemIcon = item.itemIcon;
		// Child 1 is the item's text, which stays empty for the result.
		itemGameObject.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
    }
	
    public void HideResultItem()
    {
        if (itemGameObject.activeSelf)
        {
            itemGameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each frame, the first child's text is cleared and the bounce runs while that child is
    /// active.
    /// </summary>
    void Update()
    {
		//Disable text on the result item.
		if (this.transform.childCount > 0)
		{
			if (this.transform.GetChild(0).GetComponent<ItemOnObject>() && this.transform.GetChild(0).gameObject.transform.GetChild(1).GetComponent<Text>())
			{
				this.transform.GetChild(0).gameObject.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
			}

			//Grow & shrink the itemslot with the SpriteBounce class
			if(this.transform.GetChild(0))
			{
				if(this.transform.GetChild(0).gameObject.activeSelf)
					spriteBounce_ref.enabled = true;
				else if(spriteBounce_ref.enabled)
				{
					// Reset runs once, on the frame the bounce is switched off, so the slot does
					// not stay at its bounced transform.
					spriteBounce_ref.ResetTransform();
					spriteBounce_ref.enabled = false;
				}
			}
		}
		
		
    }
}
