/*
 * Gives an object hit points that TakeDamage lowers, with feedback on each non-fatal hit: a
 * floored damage number shown through pooled text objects, a sound, an optional animator trigger,
 * damage particles, and the next hidden part revealed once enough health is gone. A hit that would
 * take hp to zero or below instead sets destroyed and runs DestroyedCo, which plays the ending and
 * removes the object. Initialize runs from both Start and OnEnable but acts only the first time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class DestructibleDetailed : MonoBehaviour {

	[Header("Unit Health points")]
	[SerializeField]
	private float hp;
	private float startingHp;

	private bool initialized;
	private bool destroyed;

	[SerializeField]
	[Header("Animator")]
	private Animator anim;

	[Header("Animation triggers")]
	[SerializeField]
	private string onHitTrigger;
	[SerializeField]
	[Header("Animation triggers")]
	private string onDestroyed;
	[Header("Damage Particles are toggled ON and OFF, place them inactive as a child")]
	[SerializeField]
	private ParticleSystem damageParticles;
	[SerializeField]
	private float destroytimer;
	[Header("Destroy Particles are instanced, reference a prefab")]
	[SerializeField]
	private GameObject destroyParticles;

	[SerializeField]
	[Header("AudioSource")]
	private AudioSource audioS;
	[SerializeField]
	[Header("Sfx")]
	private AudioClip greet_sfx;
	[Header("Sfx")]
	[SerializeField]
	private AudioClip damaged_sfx;
	[SerializeField]
	[Header("Sfx")]
	private AudioClip destroy_sfx;
	//Floating Damage
	[SerializeField]
	public GameObject CBTprefab;
	RectTransform cbtRect;
	Transform dmgCanvas_T;
	int dmgCanvasCounter = 0;
	float floorDmg;

	[SerializeField]
	[Header("Destructible parts to Enable, must be dragged from unactive children")]
	private List<GameObject> destructibleParts = new List<GameObject>();

	List<GameObject> cbtList = new List<GameObject> ();

	// Use this for initialization
	void Start ()
	{
		Initialize ();
	}
	void OnEnable()
	{
		Initialize ();
	}
	void Initialize()
	{
		if (!initialized) 
		{
			// startingHp is the base for the part-reveal thresholds in TakeDamage; parts start
			// hidden so they can be shown one at a time.
			startingHp = hp;
			initialized = true;

			PlaySfx (greet_sfx);

			if (destructibleParts.Count > 0) 
			{
				for (int i = 0; i < destructibleParts.Count; i++) 
				{
					if (destructibleParts [i]) 
					{
						if (destructibleParts [i].activeSelf)
						{
							destructibleParts [i].SetActive (false);
						}
					}
				}
			}
		}
	}

	public void TakeDamage(float dmg)
	{
		if (!destroyed) 
		{
			if (hp - dmg > 0) 
			{
				hp -= dmg;

				//Floating Damage Call
				floorDmg = Mathf.Floor (dmg);
				InitCBT (floorDmg.ToString ());

				PlaySfx (damaged_sfx);

				if (anim) 
				{
					if (onHitTrigger.Length > 1) 
					{
						anim.SetTrigger (onHitTrigger);
					}
				}

				// When the particles are already playing, a copy is spawned at their position and
				// destroyed after 10 seconds, so overlapping hits each show an effect instead of
				// restarting the running one.
				if (damageParticles.isPlaying)
				{
					ParticleSystem hitParticlesCopy = Instantiate (damageParticles, damageParticles.transform.position, damageParticles.transform.rotation) as ParticleSystem; 
					if (hitParticlesCopy)
					{
						Destroy (hitParticlesCopy.gameObject, 10);
					}
				} 
				else 
				{						
					damageParticles.Stop ();
					damageParticles.Play ();
				}

				if (destructibleParts.Count > 0) 
				{
					// The threshold is startingHp divided by the remaining part count, and the
					// list shrinks after each reveal: with 100 hp and 4 parts the first appears
					// once more than 25 hp is lost, then 3 remain and the next needs more than
					// 33.3 lost in total. At most one part appears per hit.
					if (startingHp / destructibleParts.Count < startingHp - hp) 
					{
						if (destructibleParts [0]) 
						{
							destructibleParts [0].SetActive (true);
							Destroy (destructibleParts [0], 10);
							destructibleParts.Remove (destructibleParts [0]);
						}
					}
				}
			}
			else if (hp - dmg <= 0) 
			{
				// The fatal hit leaves hp unchanged and shows no damage number; the destroyed flag
				// blocks later calls, so the coroutine starts only once.
				destroyed = true;
				StartCoroutine (DestroyedCo ());
			}
		}
	}
	/// <summary>
	/// Reveals one more part, fires the destroy trigger and sound, waits destroytimer, spawns
	/// destroyParticles for 10 seconds, then destroys this object one second later.
	/// </summary>
	IEnumerator DestroyedCo()
	{
		if (destructibleParts.Count > 0) 
		{
			if (destructibleParts [0])
			{
				destructibleParts [0].SetActive (true);
				Destroy (destructibleParts [0], 10);
				destructibleParts.Remove (destructibleParts [0]);
			}
		}

		if (anim) 
		{
			if (onDestroyed.Length > 1) 
			{
				anim.SetTrigger (onDestroyed);
			}
			
		}

		PlaySfx (destroy_sfx);
		yield return new WaitForSeconds (destroytimer);

		GameObject flash = Instantiate (destroyParticles, transform.position, Quaternion.identity) as GameObject; 
		Destroy (flash, 10);

		yield return new WaitForSeconds (1f);
		Destroy (gameObject);
	}
	/// <summary>
	/// Plays sfx at full volume only when it matches one of the three clip fields, that clip is
	/// assigned, and an AudioSource is set.
	/// </summary>
	void PlaySfx(AudioClip sfx)
	{
		if (audioS) 
		{
			if (sfx == greet_sfx) 
			{
				if (greet_sfx) 
				{
					audioS.PlayOneShot (greet_sfx, 1);
				}
			} 
			else if (sfx == destroy_sfx) 
			{
				if (destroy_sfx) 
				{
					audioS.PlayOneShot (destroy_sfx, 1);
				}
			}
			else if (sfx == damaged_sfx) 
			{
				if (damaged_sfx) 
				{
					audioS.PlayOneShot (damaged_sfx, 1);
				}
			}
		}
	}
	/// <summary>
	/// Reuses the first inactive text in cbtList and creates a new instance only when the list is
	/// empty or every entry is active. DamageCanvas, a child of this object, is found when the
	/// first instance is created and serves as parent for all later ones.
	/// </summary>
	public void InitCBT(string text)
	{
		if (CBTprefab) 
		{
			dmgCanvasCounter = 0;
			if (cbtList.Count == 0) 
			{
				GameObject tempCBT;
				tempCBT = Instantiate (CBTprefab);
				cbtList.Add (tempCBT);

				tempCBT.SetActive (true);

				cbtRect = tempCBT.GetComponent<RectTransform> ();
				dmgCanvas_T = transform.FindChild("DamageCanvas").GetComponent<Transform> ();

				tempCBT.transform.SetParent (dmgCanvas_T);

				cbtRect.transform.localPosition = CBTprefab.transform.localPosition;
				cbtRect.transform.localScale = CBTprefab.transform.localScale;
				cbtRect.transform.localRotation = CBTprefab.transform.localRotation;

				//Text Change
				tempCBT.GetComponent<Text> ().text = text;
			} 
			else 
			{
				for (int i = 0; i < cbtList.Count; i++) 
				{				
					dmgCanvasCounter++;
					if (!cbtList [i].activeSelf) 
					{
						cbtList [i].SetActive (true);

						cbtRect = cbtList[i].GetComponent<RectTransform> ();

						cbtList [i].transform.SetParent (dmgCanvas_T);

						cbtRect.transform.localPosition = CBTprefab.transform.localPosition;
						cbtRect.transform.localScale = CBTprefab.transform.localScale;
						cbtRect.transform.localRotation = CBTprefab.transform.localRotation;

						//Text Change
						cbtList [i].GetComponent<Text> ().text = text;

						return;
					}
				}
				// Reached only when the scan found no inactive entry, so the counter equals the
				// list count; three active entries, for example, lead to a fourth being created.
				if (dmgCanvasCounter == cbtList.Count) 
				{
					GameObject tempCBT;
					tempCBT = Instantiate (CBTprefab);
					cbtList.Add (tempCBT);

					tempCBT.SetActive (true);

					cbtRect = tempCBT.GetComponent<RectTransform> ();

					tempCBT.transform.SetParent (dmgCanvas_T);

					cbtRect.transform.localPosition = CBTprefab.transform.localPosition;
					cbtRect.transform.localScale = CBTprefab.transform.localScale;
					cbtRect.transform.localRotation = CBTprefab.transform.localRotation;

					//Text Change
					tempCBT.GetComponent<Text> ().text = text;
				}
			}
		}
	}
}
