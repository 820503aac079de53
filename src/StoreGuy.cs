/*
 * Counts damage dealt to this character and releases gold each time a full hp of damage builds up,
 * with a hit animation and a random pain sound on every hit.
 */
using UnityEngine;

public class StoreGuy : MonoBehaviour
{
    Animator anim;
    [SerializeField] string hitTrigger;

    AudioSource audioS;
    [SerializeField]
	AudioClip[] painSfx;

	[SerializeField]
	float hp;
	float hpUntilGoldrelease;
	int goldReleaseCount;
	[SerializeField]
	IntRange timesGoldRelease;

	[SerializeField]
	GameObject goldPrefab;

	[SerializeField]
	ParticleSystem waterDrop;

	[SerializeField]
	ParticleSystem waterMiniDrops;


	// Use this for initialization
	void Start ()
	{
		LoadComponents();
		goldReleaseCount = (int)timesGoldRelease.Get();
		hpUntilGoldrelease = hp;

	}

	public void Takehit(float dmg)
	{
		hpUntilGoldrelease -= dmg;

		if(anim && hitTrigger != null)
		{
			anim.SetTrigger(hitTrigger);
		}

		if (audioS && painSfx != null && painSfx.Length > 0)
		{
			int clipIndex = Random.Range(0, painSfx.Length);
			if (painSfx[clipIndex])
			{
				audioS.PlayOneShot(painSfx[clipIndex]);
			}
		}

		// With a count of 3 drawn in Start, the first two depletions spawn gold and refill, and
		// the third plays the water particles; a count of 1 spawns no gold at all.
		if (hpUntilGoldrelease <= 0)
		{
			goldReleaseCount--;

			if (goldPrefab && goldReleaseCount > 0)
			{
				Instantiate(goldPrefab, transform.position, Quaternion.identity);
				// Refills to full hp, so damage past zero is dropped rather than carried into the
				// next release.
				hpUntilGoldrelease = hp;
			}

			if(goldReleaseCount <= 0 && waterDrop && waterMiniDrops)
			{
				waterDrop.Play();
				waterMiniDrops.Play();
				hpUntilGoldrelease = hp;
			}
		}

		
	}

    void LoadComponents()
    {
        if (GetComponent<Animator>())
        {
            anim = GetComponent<Animator>();
        }

        if (GetComponent<AudioSource>())
        {
            audioS = GetComponent<AudioSource>();
        }
    }
}
