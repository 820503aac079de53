/*
 * Drives a boss that switches to a second phase once its health fraction, measured against hit
 * points recorded in Start, falls to damageThreshold or below. The switch retunes the AI's attack
 * settings and starts a repeating cycle of a slow telegraph followed by a charge. During the
 * charge the run speed comes from secondPhaseSpeed.
 */
using UnityEngine;
using System.Collections;
public class BerserkerBossGiant : MonoBehaviour
{
	private AI AIComponent;



	[Tooltip("If health gets lower than this fraction, the boss starts phase 2"), Range(0.0f, 1.0f)]
	public float damageThreshold = 0.35f;
	private float InitialHP;

	private bool secondPhase;

	private bool charging;

	[Tooltip("Damage the boss deals per hit on phase 2")]
	public float secondPhaseDamage = 40.0f;

	public float secondPhaseSpeed = 20;

	[Tooltip("Knockback on phase 2")]
	public float secondPhaseForce = 10000.0f;

	WaitForSeconds chargeWait = new WaitForSeconds(1.5f);
	WaitForSeconds telegraphWait = new WaitForSeconds(2.5f);

	void Start()
	{
		AIComponent = GetComponent<AI>();

		InitialHP = AIComponent.CharacterDamageComponent.hitPoints;

		StartCoroutine(CheckThreshold());
	}

	IEnumerator CheckThreshold()
	{
		while (AIComponent.CharacterDamageComponent.hitPoints / InitialHP > damageThreshold)
		{
			yield return new WaitForSeconds(1.0f);
		}

		secondPhase = true;
		AIComponent.delayShootTime = 0.0f;
		AIComponent.shootRange = 8.0f;
		AIComponent.attackRange = 200.0f;
		AIComponent.NPCAttackComponent.damage = secondPhaseDamage;
		AIComponent.NPCAttackComponent.force = secondPhaseForce;
		StartCoroutine(TelegraphPhase());
	}

	/// <summary>
	/// Each cycle stuns for 1 s and crawls at speed 1 for 2.5 s. Then ChargePhase runs at
	/// secondPhaseSpeed for 1.5 s and restarts this coroutine, so each full cycle takes 4 s.
	/// </summary>
	IEnumerator TelegraphPhase()
	{
		charging = false;

		AIComponent.Stun(1.0f);

		AIComponent.baseRunSpeed = 1.0f;
		yield return telegraphWait;
		StartCoroutine(ChargePhase());
	}

	IEnumerator ChargePhase()
	{
		AIComponent.baseRunSpeed = secondPhaseSpeed;
		charging = true;
		yield return chargeWait;
		StartCoroutine(TelegraphPhase());
	}
}
