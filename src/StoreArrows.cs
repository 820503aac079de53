/*
 * Store arrow button that passes its direction to Store.CycleWeapons and switches on a
 * SpriteBounce effect while selected. On deselect, the sprite's transform is reset before the
 * effect is disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StoreArrows : MonoBehaviour, ISelectHandler, IDeselectHandler  {

	DatabaseComponents dataComps;
	Store store;
	SpriteBounce spriteB;

	void Start ()
	{
		LoadComponents ();
	}
	void OnEnable()
	{
		LoadComponents ();
	}

	public void ToggleWeapon(int direction)
	{
		if(store)
		{
			store.CycleWeapons (direction);
		}
	}
	public void OnSelect(BaseEventData eventData)
	{
		spriteB.enabled = true;
	}
	public void OnDeselect(BaseEventData eventData)
	{
		spriteB.ResetTransform ();
		spriteB.enabled = false;
	}

	/// <summary>
	/// Fills only the references that are still missing, so repeated OnEnable calls keep the
	/// earlier ones.
	/// </summary>
	void LoadComponents()
	{
		if(!dataComps)
		{
			dataComps = GameObject.FindGameObjectWithTag ("Database").GetComponent<DatabaseComponents> ();
		}
		if(!store)
		{
			if(dataComps)
				store = dataComps.store;
		}
		if(!spriteB)
		{
			spriteB = GetComponent<SpriteBounce>();
		}
	}
}
