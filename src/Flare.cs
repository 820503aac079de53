/*
 * A pooled flare that counts down a lifetime, plays a warning sound once near the end, and draws
 * AI colliders on layer 13 toward itself while they stay in its trigger. Each enable resets the
 * countdown, starts the expiry coroutine and finds or adds an AudioSource; expiry returns the
 * object to the pool at objectPoolIndex.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Flare : MonoBehaviour
{
	public float duration = 10;
	[SerializeField][Range(1,20)] float secondsForAlarmRunningOut;
	bool soundAlarmOnce;
	[SerializeField] AudioClip fadingOutAlarm_sfx;
	[SerializeField] AudioSource alarm_audioS;
	public int objectPoolIndex = 27;
	float startingDuration;

	void Awake()
	{
		// Keeps the inspector lifetime so every reuse from the pool starts with the full duration.
		startingDuration = duration;
	}
		
	void OnEnable()
    {
		duration = startingDuration;
		soundAlarmOnce = false;
        StartCoroutine(Expire());
		
		if (!alarm_audioS)
		{
			if(GetComponent<AudioSource>())
			{
				alarm_audioS = GetComponent<AudioSource>();
			}
			else
			{
				alarm_audioS = gameObject.AddComponent<AudioSource>();
				alarm_audioS.playOnAwake = false;
			}
		}
    }
	
	void Update()
	{
		duration -= Time.deltaTime;
		
		// With a threshold of 5 and duration 10, the alarm sounds about 5 seconds after enabling.
		if (!soundAlarmOnce && secondsForAlarmRunningOut >= duration)
		{
			soundAlarmOnce = true;
			alarm_audioS.PlayOneShot(fadingOutAlarm_sfx);
		}
	}
		
	IEnumerator Expire()
    {
		// The wait length is fixed when the coroutine starts, so the countdown in Update does not
		// change it.
		yield return new WaitForSeconds(duration);
		AzuObjectPool.instance.RecyclePooledObj(objectPoolIndex, gameObject);
    }

	void OnTriggerStay(Collider col)
    {
		if(col.gameObject.layer == 13)
		{
			if (col.gameObject.GetComponent<AI>())
			{
				col.gameObject.GetComponent<AI>().GoToPosition(transform.position, true);
			}
			// A LocationDamage collider steers the AI it references.
			if (col.gameObject.GetComponent<LocationDamage>())
			{
				col.gameObject.GetComponent<LocationDamage>().AIComponent.GoToPosition(transform.position, true);
			}
		}				
    }
}
